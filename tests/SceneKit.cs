using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The engine's part in the scene tests: the objects a scene or prefab file would hold, built as
/// hidden prefabs registered with Resources, with their serialized references filled.
/// </summary>
public static class SceneKit
{
    private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>A hidden object under the prefabs' root, registered at the path.</summary>
    public static GameObject Asset(GameObject prefabs, string path)
    {
        var go = Child(prefabs, path.Substring(path.LastIndexOf('/') + 1));
        Resources.Register(path, go);
        return go;
    }

    /// <summary>A prefab: a hidden object with the other components, then T, registered at the path.</summary>
    public static T Prefab<T>(GameObject prefabs, string path, params Type[] others) where T : Component
    {
        var go = Asset(prefabs, path);
        foreach (var type in others)
            go.AddComponent(type);
        var main = go.AddComponent<T>();
        foreach (var component in go.GetComponents<MonoBehaviour>())
            Fill(component, prefabs);
        return main;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// Sets every empty serialized reference: a component of that type on the same object (not a
    /// transform), else a new child object holding one (filled the same way), or for a field named
    /// as a prefab a new hidden prefab under the prefabs' root; lists and arrays start empty.
    /// </summary>
    public static T Fill<T>(T component, GameObject prefabs = null, int depth = 0) where T : Component
    {
        for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
        {
            foreach (var field in type.GetFields(Fields).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))))
            {
                var fieldType = field.FieldType;
                if (field.GetValue(component) != null || depth > 3)
                    continue;
                if (fieldType.IsArray)
                    field.SetValue(component, Array.CreateInstance(fieldType.GetElementType(), 0));
                else if (typeof(IList).IsAssignableFrom(fieldType))
                    field.SetValue(component, Activator.CreateInstance(fieldType));
                else if (fieldType == typeof(GameObject))
                    field.SetValue(component, Child(component.gameObject, field.Name));
                else if (typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract)
                {
                    var existing = typeof(Transform).IsAssignableFrom(fieldType) ? null : component.GetComponent(fieldType);
                    if (existing == null)
                    {
                        var child = Child(prefabs != null && field.Name.EndsWith("Prefab") ? prefabs : component.gameObject, field.Name);
                        existing = typeof(Transform).IsAssignableFrom(fieldType) ? child.transform : child.AddComponent(fieldType);
                        if (existing is MonoBehaviour behaviour)
                            Fill(behaviour, prefabs, depth + 1);
                    }
                    field.SetValue(component, existing);
                }
            }
        }
        return component;
    }

    /// <summary>The gold shop's content, with its IAP item gold_100.</summary>
    public static void ShopGold(GameObject prefabs)
    {
        var gold = Prefab<UI.Forms.Contents.FormContentShopGold>(prefabs, "UI/Forms/Contents/ShopGold");
        gold.Items.Add(Fill(Child(gold.gameObject, "gold_100").AddComponent<UI.Components.UIShopItem>()).With("_id", "gold_100").With("_isIAP", true));
    }

    /// <summary>The scene context's state machine.</summary>
    public static Kernel.HSM.RootState Fsm(this Contexts.LocalSceneContext context) =>
        (Kernel.HSM.RootState)typeof(Contexts.LocalSceneContext).GetProperty("FSM", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(context);

    /// <summary>Sets a serialized field, as the scene file does.</summary>
    public static T With<T>(this T target, string field, object value) where T : Component
    {
        Field(target.GetType(), field).SetValue(target, value);
        return target;
    }

    public static TValue Get<TValue>(this Component target, string field) => (TValue)Field(target.GetType(), field).GetValue(target);

    private static FieldInfo Field(Type type, string field)
    {
        while (type.GetField(field, Fields) == null)
            type = type.BaseType;
        return type.GetField(field, Fields);
    }
}
