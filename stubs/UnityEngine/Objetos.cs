// Substituto do motor Unity (UnityEngine): objetos, componentes e o laço de quadros, sem renderização.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public enum PrimitiveType
{
    Cube
}

public class GameObject
{
    public string name;
    public bool isStatic;
    public readonly Transform transform;
    readonly List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
    }

    public static GameObject CreatePrimitive(PrimitiveType type)
    {
        GameObject primitive = new GameObject(type.ToString());
        // Only a Renderer is added, unlike Unity, whose primitives also get a mesh filter and a
        // collider.
        primitive.AddComponent<Renderer>();
        return primitive;
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);
}

public class Component
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    // A posição é sempre a do mundo; a rotação é local e compõe com a do pai.
    public Vector3 position;
    public Quaternion localRotation = new Quaternion(System.Numerics.Quaternion.Identity);
    Transform parent;
    readonly List<Transform> children = new List<Transform>();

    public Quaternion rotation => parent == null ? localRotation : parent.rotation * localRotation;
    public Vector3 right => rotation * new Vector3(1f, 0f, 0f);
    public Vector3 forward => rotation * new Vector3(0f, 0f, 1f);
    public int childCount => children.Count;

    public Transform GetChild(int index) => children[index];

    public void SetParent(Transform newParent)
    {
        parent?.children.Remove(this);
        parent = newParent;
        parent?.children.Add(this);
    }

    public void Rotate(Vector3 eulers)
    {
        localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
    }
}

public class Material
{
}

public class Renderer : Component
{
    public Material material;
}

// Física de substituição: um chão plano em y = 0.
public class CharacterController : Component
{
    public bool isGrounded => transform.position.y <= 0f;

    public void Move(Vector3 motion)
    {
        Vector3 position = transform.position + motion;
        position.y = Math.Max(position.y, 0f);
        transform.position = position;
    }
}

public class MonoBehaviour : Component
{
    internal static readonly List<MonoBehaviour> scene = new List<MonoBehaviour>();
    public bool enabled = true;
    bool started;

    public MonoBehaviour()
    {
        scene.Add(this);
    }

    public static void Destroy(GameObject obj)
    {
        // Only detaches the object from its parent: its behaviours stay in the scene and keep
        // getting Start and Update, unlike Unity, which removes the object and its components at
        // the end of the frame.
        obj.transform.SetParent(null);
    }

    // Só do substituto: esvazia a cena, como ao carregar outra.
    public static void ClearScene() => scene.Clear();

    // Só do substituto: um quadro, Start nos ativos ainda não iniciados, depois Update nos ativos.
    public static void PlayFrame()
    {
        foreach (MonoBehaviour behaviour in scene.ToArray())
        {
            if (behaviour.enabled && !behaviour.started)
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
        }
        foreach (MonoBehaviour behaviour in scene.ToArray())
        {
            if (behaviour.enabled)
            {
                behaviour.Call("Update");
            }
        }
    }

    void Call(string method)
    {
        GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }
}

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header)
    {
    }
}

public class TooltipAttribute : Attribute
{
    public TooltipAttribute(string tooltip)
    {
    }
}
