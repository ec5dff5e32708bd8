/*
 * Drives the scripts frame by frame: each test wires objects onto a new player, fills Input by
 * hand, calls PlayFrame and asserts on positions, directions, chunk names and enabled flags. xUnit
 * makes a new instance per test, so the constructor empties the static scene and input each time.
 * Cursor.lockState is not reset there.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// O estado do substituto é global, como o do motor: os testes não rodam em paralelo.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Tests
{
    readonly GameObject player = new GameObject("Player");

    public Tests()
    {
        MonoBehaviour.ClearScene();
        Input.Clear();
    }

    /// <summary>
    /// chunkSize 4 and renderDistance 1 keep the world to nine chunks of 16 columns; the first test
    /// expects this nonzero offsetX to be kept.
    /// </summary>
    ChunkLoader World(Material material)
    {
        ChunkLoader loader = new GameObject("World").AddComponent<ChunkLoader>();
        loader.playerTransform = player.transform;
        loader.blockMaterial = material;
        loader.chunkSize = 4;
        loader.renderDistance = 1;
        loader.offsetX = 123.4f;
        return loader;
    }

    static Transform[] Children(Transform parent) => Enumerable.Range(0, parent.childCount).Select(parent.GetChild).ToArray();

    static string Chunks(ChunkLoader loader) => string.Join(" ", Children(loader.transform).Select(c => c.gameObject.name).Order());

    static void Play(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            MonoBehaviour.PlayFrame();
        }
    }

    /// <summary>
    /// Passes when the summed absolute differences of the three axes stay below 0.001.
    /// </summary>
    static void Near(float x, float y, float z, Vector3 actual)
    {
        Assert.True(Math.Abs(actual.x - x) + Math.Abs(actual.y - y) + Math.Abs(actual.z - z) < 1e-3f, actual.ToString());
    }

    [Fact]
    public void TerrainAtStartFillsEveryColumnOfTheChunksAroundThePlayer()
    {
        Material material = new Material();
        ChunkLoader loader = World(material);
        Play(1);

        Assert.Equal("Chunk_-1_-1 Chunk_-1_0 Chunk_-1_1 Chunk_0_-1 Chunk_0_0 Chunk_0_1 Chunk_1_-1 Chunk_1_0 Chunk_1_1", Chunks(loader));
        foreach (Transform chunk in Children(loader.transform))
        {
            Assert.All(Children(chunk), b => Assert.Equal((chunk.gameObject.name, material), ($"Chunk_{Mathf.FloorToInt(b.position.x / loader.chunkSize)}_{Mathf.FloorToInt(b.position.z / loader.chunkSize)}", b.GetComponent<Renderer>().material)));
        }
        IGrouping<(float, float), float>[] columns = Children(loader.transform).SelectMany(Children).GroupBy(b => (b.position.x, b.position.z), b => b.position.y).ToArray();
        // Nine chunks of 4 by 4 give 144 distinct (x, z) columns, so none is missing or shared.
        Assert.Equal(144, columns.Length);
        Assert.All(columns, c => Assert.InRange(c.Max(), 0, loader.maxHeight));
        // Each column holds one block per y from -subsoilDepth to its top, with no gap or
        // duplicate: with subsoilDepth 3 and top 5 that is -3..5, 5 + 3 + 1 = 9 blocks.
        Assert.All(columns, c => Assert.Equal(Enumerable.Range(-loader.subsoilDepth, (int)c.Max() + loader.subsoilDepth + 1).Select(y => (float)y), c.Order()));
        Assert.True(columns.Select(c => c.Max()).Distinct().Count() > 1);
        Assert.Equal((123.4f, 0f), (loader.offsetX, loader.offsetZ));
    }

    [Fact]
    public void CrossingIntoTheNextChunkLoadsTheNewRowAndUnloadsTheFarOne()
    {
        ChunkLoader loader = World(new Material());
        loader.offsetX = 0f;
        Play(1);
        // With offsetX 0, one frame leaves both offsets nonzero.
        Assert.True(loader.offsetX != 0f && loader.offsetZ != 0f);
        // Coordinates floor position over chunkSize: -0.1 / 4 gives -1 and 4 / 4 gives 1.
        Assert.Equal(new Vector2Int(-1, 1), loader.GetChunkCoordFromWorldPos(new Vector3(-0.1f, 0f, 4f)));
        player.transform.position = new Vector3(0f, 0f, 4.5f);
        // z 4.5 is in chunk (0, 1), so row 2 must load and row -1 unload.
        Play(1);

        Assert.Equal("Chunk_-1_0 Chunk_-1_1 Chunk_-1_2 Chunk_0_0 Chunk_0_1 Chunk_0_2 Chunk_1_0 Chunk_1_1 Chunk_1_2", Chunks(loader));
    }

    [Fact]
    public void MouseTurnsTheBodyAndTiltsTheCameraUpToNinetyDegrees()
    {
        GameObject mainCamera = new GameObject("Main Camera");
        mainCamera.transform.SetParent(player.transform);
        mainCamera.AddComponent<PlayerLook>().playerBody = player.transform;
        Cursor.lockState = CursorLockMode.None;

        // One frame of Mouse X 15 turns the body 90 degrees, from +z to +x; Input.Clear afterwards
        // keeps it from repeating.
        Input.axes["Mouse X"] = 15f;
        Play(1);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Near(1f, 0f, 0f, player.transform.forward);
        Input.Clear();
        Input.axes["Mouse Y"] = 30f;
        Play(1);
        // Mouse Y 30 tilts only the camera to straight up; -60 in the next frame turns it straight
        // down.
        Near(0f, 1f, 0f, mainCamera.transform.forward);
        Input.axes["Mouse Y"] = -60f;
        Play(1);
        Near(0f, -1f, 0f, mainCamera.transform.forward);
    }

    [Fact]
    public void MovementGoesAlongTheFacingAtTheSpeedOfTheKeyHeld()
    {
        player.AddComponent<CharacterController>();
        player.AddComponent<PlayerMovement>();
        player.transform.Rotate(new Vector3(0f, 90f, 0f));

        Input.axes["Vertical"] = 1f;
        Play(1);
        // The body faces +x, whose right is -z. A frame is 0.02 seconds, so 0.1 is 5 units a
        // second; RightControl adds 0.14 (7 a second) and LeftShift 0.06 (3 a second), with
        // Vertical still 1.
        Near(0.1f, 0f, 0f, player.transform.position);
        Input.keysHeld.Add(KeyCode.RightControl);
        Play(1);
        Near(0.24f, 0f, 0f, player.transform.position);
        Input.keysHeld.Clear();
        Input.keysHeld.Add(KeyCode.LeftShift);
        Play(1);
        Near(0.3f, 0f, 0f, player.transform.position);
        Input.Clear();
        Input.axes["Horizontal"] = 1f;
        Play(1);
        Near(0.3f, 0f, -0.1f, player.transform.position);
    }

    [Fact]
    public void JumpLiftsOnlyFromTheGroundAndGravityBringsThePlayerBack()
    {
        player.AddComponent<CharacterController>();
        player.AddComponent<PlayerMovement>();

        Input.buttonsDown.Add("Jump");
        Play(1);
        Assert.True(player.transform.position.y > 0.2f);
        Input.Clear();
        Play(60);
        float apex = player.transform.position.y;
        Input.buttonsDown.Add("Jump");
        Play(1);
        // A Jump pressed 60 frames after takeoff adds under 0.05, so it needs the ground.
        Assert.True(player.transform.position.y - apex < 0.05f);
        Input.Clear();
        Play(100);
        // Exactly 0 because CharacterController.Move clamps y at the floor.
        Assert.Equal(0f, player.transform.position.y);
    }

    [Fact]
    public void SetupMistakesDisableTheScriptsAndNothingIsBuiltOrMoved()
    {
        ChunkLoader withoutPlayer = World(new Material());
        withoutPlayer.playerTransform = null;
        ChunkLoader withoutMaterial = World(null);
        PlayerMovement withoutController = player.AddComponent<PlayerMovement>();

        Input.axes["Vertical"] = 1f;
        Play(1);

        // No player, a null material and no CharacterController each leave their script disabled
        // after one frame.
        Assert.False(withoutPlayer.enabled || withoutMaterial.enabled || withoutController.enabled);
        Assert.Equal(0, withoutPlayer.transform.childCount + withoutMaterial.transform.childCount);
        Near(0f, 0f, 0f, player.transform.position);
    }
}
