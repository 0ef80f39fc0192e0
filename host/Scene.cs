// The scene that Unity would load, built in code: one root object per manager with its component, and
// the few values the scene would hold that the code cannot run without (design.md, "The scene").
using System;
using System.Linq;
using UnityEngine;

public static class Scene
{
    /// <summary>Components that live on objects the code or the scene makes, not on a root of their own.</summary>
    static readonly Type[] notRoots = { typeof(CoroutinerInstance), typeof(DestroyObjectDemo), typeof(TutorialTokenHandler) };

    public static void Build()
    {
        Engine.Reset();
        StackManager.stack.Clear();
        foreach (Type type in typeof(StackManager).Assembly.GetTypes()
                     .Where(t => t.IsSubclassOf(typeof(MonoBehaviour)) && !t.IsAbstract && !notRoots.Contains(t) && t.Namespace == null)
                     .OrderBy(t => t.Name))
            new GameObject(type.Name).AddComponent(type);

        DateTimeDemo dateTimeDemo = Find<DateTimeDemo>();
        dateTimeDemo.objectPrefab.AddComponent<DestroyObjectDemo>();
        dateTimeDemo.objectPrefab.SetActive(true);
        EffectsManager effects = Find<EffectsManager>();
        effects.effectPrefab.SetActive(true);
        effects.winEffectPrefab.SetActive(true);
    }

    public static T Find<T>() where T : Component
    {
        return Engine.AllObjects.Select(g => g.GetComponents<T>().FirstOrDefault()).FirstOrDefault(c => c != null);
    }

    public static Component Find(string typeName)
    {
        return Engine.AllObjects.SelectMany(g => g.GetComponents<MonoBehaviour>()).FirstOrDefault(c => c.GetType().Name == typeName);
    }

    /// <summary>The object at a path of names ("a/b/c"), matched from a root or as the end of a longer
    /// path; active objects first. Unlike Transform.Find it makes nothing.</summary>
    public static GameObject At(string path)
    {
        return Engine.AllObjects.Where(g => { string full = PathOf(g.transform); return full == path || full.EndsWith("/" + path); })
            .OrderByDescending(g => g.activeInHierarchy).FirstOrDefault();
    }

    public static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
}
