/*
 * Keeps a square of terrain chunks loaded around the player, each a GameObject parented under this
 * one and holding one cube per solid block. Start checks the required references, picks random
 * noise offsets when both offsets are zero, records the player's chunk and builds the first
 * square. After that, Update only acts when the player crosses into another chunk;
 * UpdateLoadedChunks then generates any missing chunk in range and destroys those left outside it.
 * The loadedChunks dictionary is the shared record of what exists. GenerateChunk works in two
 * passes, first marking solid cells from Perlin noise, then instantiating cubes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ChunkLoader : MonoBehaviour
{
    public int chunkSize = 16;
    public int renderDistance = 3;

    [Header("Configurações Essenciais")]
    public Transform playerTransform;
    public Material blockMaterial;

    [Header("Geração de Terreno (Perlin Noise)")]
    public int maxHeight = 10;
    public float scale = 20f;
    public float offsetX;
    public float offsetZ;

    [Header("Profundidade do Subsolo")]
    // Número de camadas de blocos fixos abaixo da superfície.
    [Tooltip("Número de camadas de blocos fixos abaixo da camada de superfície gerada pelo ruído.")]
    public int subsoilDepth = 2; // Por padrão, 2 camadas fixas abaixo da superfície.

    private Vector2Int lastPlayerChunkCoord;
    /// <summary>
    /// Maps chunk coordinate to its chunk root; each coordinate in it has exactly one live chunk
    /// object.
    /// </summary>
    private Dictionary<Vector2Int, GameObject> loadedChunks = new Dictionary<Vector2Int, GameObject>();

    void Start()
    {
        if (playerTransform == null)
        {
            Debug.LogError("Player Transform não atribuído ao ChunkLoader! Desabilitando script.");
            enabled = false;
            return;
        }
        if (blockMaterial == null)
        {
            Debug.LogError("Block Material não atribuído ao ChunkLoader! Desabilitando script.");
            enabled = false;
            return;
        }

        // Gera offsets de ruído aleatórios se não foram definidos no Inspector
        if (offsetX == 0 && offsetZ == 0)
        {
            offsetX = UnityEngine.Random.Range(-100000f, 100000f);
            offsetZ = UnityEngine.Random.Range(-100000f, 100000f);
            Debug.Log($"Offsets de Ruído Aleatórios Gerados: X={offsetX}, Z={offsetZ}");
        }

        // Recording the chunk before the first load keeps Update from rebuilding on the very first
        // frame.
        lastPlayerChunkCoord = GetChunkCoordFromWorldPos(playerTransform.position);
        LoadInitialChunks();
    }

    void Update()
    {
        Vector2Int currentPlayerChunkCoord = GetChunkCoordFromWorldPos(playerTransform.position);

        if (currentPlayerChunkCoord != lastPlayerChunkCoord)
        {
            Debug.Log($"Player mudou para um novo chunk: {currentPlayerChunkCoord}");
            lastPlayerChunkCoord = currentPlayerChunkCoord;
            UpdateLoadedChunks();
        }
    }

    /// <summary>
    /// FloorToInt keeps negative positions in the correct chunk: with chunkSize 16, x = -1 gives
    /// -0.0625, which floors to -1, and x = 15.9 gives 0.
    /// </summary>
    public Vector2Int GetChunkCoordFromWorldPos(Vector3 worldPos)
    {
        int chunkX = Mathf.FloorToInt(worldPos.x / chunkSize);
        int chunkZ = Mathf.FloorToInt(worldPos.z / chunkSize);
        return new Vector2Int(chunkX, chunkZ);
    }

    void LoadInitialChunks()
    {
        Vector2Int playerChunkCoord = GetChunkCoordFromWorldPos(playerTransform.position);

        // The square spans 2 * renderDistance + 1 chunks per side, so renderDistance 3 loads 7 × 7
        // = 49 chunks.
        for (int x = playerChunkCoord.x - renderDistance; x <= playerChunkCoord.x + renderDistance; x++)
        {
            for (int z = playerChunkCoord.y - renderDistance; z <= playerChunkCoord.y + renderDistance; z++)
            {
                Vector2Int chunkCoord = new Vector2Int(x, z);
                // Dictionary.Add throws on a duplicate key, so existing chunks are skipped rather
                // than rebuilt.
                if (!loadedChunks.ContainsKey(chunkCoord))
                {
                    GameObject newChunk = GenerateChunk(chunkCoord);
                    loadedChunks.Add(chunkCoord, newChunk);
                }
            }
        }
    }

    void UpdateLoadedChunks()
    {
        Vector2Int playerChunkCoord = GetChunkCoordFromWorldPos(playerTransform.position);
        HashSet<Vector2Int> chunksToKeep = new HashSet<Vector2Int>();

        for (int x = playerChunkCoord.x - renderDistance; x <= playerChunkCoord.x + renderDistance; x++)
        {
            for (int z = playerChunkCoord.y - renderDistance; z <= playerChunkCoord.y + renderDistance; z++)
            {
                Vector2Int chunkCoord = new Vector2Int(x, z);
                chunksToKeep.Add(chunkCoord);

                if (!loadedChunks.ContainsKey(chunkCoord))
                {
                    GameObject newChunk = GenerateChunk(chunkCoord);
                    loadedChunks.Add(chunkCoord, newChunk);
                }
            }
        }

        // ToList copies the keys first, because removing entries while enumerating the dictionary
        // itself would throw.
        List<Vector2Int> keysToRemove = loadedChunks.Keys.Where(key => !chunksToKeep.Contains(key)).ToList();
        foreach (var key in keysToRemove)
        {
            DestroyChunk(loadedChunks[key]);
            loadedChunks.Remove(key);
        }
    }

    void DestroyChunk(GameObject chunkObject)
    {
        Debug.Log("Chunk descarregado (destruído): " + chunkObject.name);
        // Destroy is deferred to the end of the frame and also removes every block parented under
        // the chunk.
        Destroy(chunkObject);
    }

    /// <summary>
    /// Gera um novo chunk de terreno contendo apenas blocos estáticos e sólidos.
    /// Esta é a abordagem Minecraft-like para cada bloco ser distinto.
    /// O nível do player deve ser ajustado para estar sobre a superfície gerada.
    /// </summary>
    /// <param name="chunkCoord">Coordenada do chunk a ser gerado.</param>
    /// <returns>O GameObject do chunk gerado.</returns>
    GameObject GenerateChunk(Vector2Int chunkCoord)
    {
        GameObject chunkGO = new GameObject($"Chunk_{chunkCoord.x}_{chunkCoord.y}");
        chunkGO.transform.SetParent(this.transform);
        chunkGO.isStatic = true;

        // With maxHeight 10 and subsoilDepth 2: absoluteMinY is -2, totalYLevels is 13 and yOffset
        // is 2, so world y = -2 maps to index 0 and y = 10 to index 12.
        int maxYIndex = maxHeight;
        int absoluteMinY = -subsoilDepth; // O bloco mais profundo do chunk
        int totalYLevels = maxYIndex - absoluteMinY + 1;
        int yOffset = -absoluteMinY;

        bool[,,] isBlockSolid = new bool[chunkSize, totalYLevels, chunkSize];

        for (int x = 0; x < chunkSize; x++)
        {
            for (int z = 0; z < chunkSize; z++)
            {
                float worldX = (chunkCoord.x * chunkSize) + x;
                float worldZ = (chunkCoord.y * chunkSize) + z;

                float xCoordNoise = (worldX + offsetX) / scale;
                float zCoordNoise = (worldZ + offsetZ) / scale;

                // The noise is scaled by maxHeight and rounded, e.g. 0.47 × 10 = 4.7 gives a
                // surface at y = 5.
                int currentHeight = Mathf.RoundToInt(Mathf.PerlinNoise(xCoordNoise, zCoordNoise) * maxHeight);

                for (int y = absoluteMinY; y <= maxYIndex; y++)
                {
                    int yIndex = y + yOffset;

                    if (yIndex >= 0 && yIndex < totalYLevels)
                    {
                        // Se a camada é a superfície gerada pelo ruído OU está nos limites da subsuperfície (Y=0) OU é uma das camadas da subsuperfície profunda
                        if (y <= currentHeight || y <= 0)
                        {
                            isBlockSolid[x, yIndex, z] = true;
                        }
                        else
                        {
                            isBlockSolid[x, yIndex, z] = false;
                        }
                    }
                }
            }
        }

        for (int x = 0; x < chunkSize; x++)
        {
            for (int z = 0; z < chunkSize; z++)
            {
                // Every solid cell becomes its own cube, so a 16 × 16 chunk with eight-block
                // columns creates 2048 GameObjects.
                for (int y = absoluteMinY; y <= maxYIndex; y++)
                {
                    int yIndex = y + yOffset;
                    if (yIndex >= 0 && yIndex < totalYLevels && isBlockSolid[x, yIndex, z])
                    {
                        float worldX = (chunkCoord.x * chunkSize) + x;
                        float worldZ = (chunkCoord.y * chunkSize) + z;
                        // Blocks sit at integer world coordinates; a unit cube primitive is
                        // centred there.
                        Vector3 blockPosition = new Vector3(worldX, y, worldZ);

                        // CreatePrimitive also attaches a BoxCollider, which is what the player's
                        // CharacterController collides with.
                        GameObject block = GameObject.CreatePrimitive(PrimitiveType.Cube);
                        block.transform.position = blockPosition;
                        block.name = $"Block_{blockPosition.x}_{blockPosition.y}_{blockPosition.z}";

                        Renderer blockRenderer = block.GetComponent<Renderer>();
                        blockRenderer.material = blockMaterial;

                        // SetParent keeps the world position by default, so positioning before
                        // parenting is unaffected.
                        block.transform.SetParent(chunkGO.transform);
                        block.isStatic = true;
                    }
                }
            }
        }

        Debug.Log($"Chunk gerado (todos os blocos sólidos instanciados): {chunkCoord.x}, {chunkCoord.y}");

        return chunkGO;
    }
}
