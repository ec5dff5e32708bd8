// Faz o papel do motor: monta a cena e joga um quadro por linha da entrada padrão.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

GameObject player = new GameObject("Player");
player.AddComponent<CharacterController>();
player.AddComponent<PlayerMovement>();

GameObject mainCamera = new GameObject("Main Camera");
// Parenting composes the camera's rotation with the player's, so its view turns with the body.
mainCamera.transform.SetParent(player.transform);
mainCamera.AddComponent<PlayerLook>().playerBody = player.transform;

GameObject world = new GameObject("World");
ChunkLoader loader = world.AddComponent<ChunkLoader>();
loader.playerTransform = player.transform;
loader.blockMaterial = new Material();

// Cada linha: "Eixo=valor", um KeyCode segurado ou um botão apertado, separados por vírgula.
int frame = 0;
string line;
while ((line = Console.ReadLine()) != null)
{
    // Each line is one frame's whole input; nothing held earlier carries over.
    Input.Clear();
    foreach (string item in line.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
    {
        string[] axis = item.Split('=');
        if (axis.Length == 2)
        {
            // Invariant culture reads a decimal point under any locale; a malformed number throws.
            Input.axes[axis[0].Trim()] = float.Parse(axis[1], CultureInfo.InvariantCulture);
        }
        else if (Enum.TryParse(item, out KeyCode key))
        {
            // A bare number also parses as a KeyCode, so it becomes a held key, never a button.
            Input.keysHeld.Add(key);
        }
        else
        {
            Input.buttonsDown.Add(item);
        }
    }
    MonoBehaviour.PlayFrame();
    frame++;
    Console.WriteLine($"Quadro {frame}: posição {player.transform.position}, direção {player.transform.forward}, visão {mainCamera.transform.forward}, chunks carregados {world.transform.childCount}");
}

// No lugar do renderizador: o mapa de alturas do chunk onde o jogador está, o y do bloco mais alto de cada coluna.
Vector2Int chunkCoord = loader.GetChunkCoordFromWorldPos(player.transform.position);
// First throws if no chunk with the player's coordinates is loaded.
Transform chunk = Enumerable.Range(0, world.transform.childCount).Select(world.transform.GetChild).First(c => c.gameObject.name == $"Chunk_{chunkCoord.x}_{chunkCoord.y}");
Vector3[] blocks = Enumerable.Range(0, chunk.childCount).Select(i => chunk.GetChild(i).position).ToArray();
Console.WriteLine($"Mapa de alturas do chunk {chunkCoord} (uma linha por z):");
for (int z = chunkCoord.y * loader.chunkSize; z < (chunkCoord.y + 1) * loader.chunkSize; z++)
{
    Console.WriteLine(string.Join(" ", Enumerable.Range(chunkCoord.x * loader.chunkSize, loader.chunkSize).Select(x => blocks.Where(b => b.x == x && b.z == z).Max(b => b.y))));
}
