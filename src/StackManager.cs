/*
 * Keeps GameObjects in one last-in-first-out stack held in a static field, shared by every caller;
 * Pop and Peek log and return null when it is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class StackManager : MonoBehaviour
{
    public static StackManager instance;

    /// <summary>
    /// Static, so its contents outlive the component and scene loads.
    /// </summary>
    public static Stack<GameObject> stack = new Stack<GameObject>();
    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        
    }
    void Update()
    {

    }
    public GameObject Pop()
    {
        if (stack.Count > 0)
        {
            return stack.Pop();
        }
        Debug.Log("Pool is empty!");
        return null;
    }

    public void Push(GameObject obj)
    {
        stack.Push(obj);
    }

    public GameObject Peek()
    {
        if (stack.Count > 0)
        {
            return stack.Peek();

        }
        Debug.Log("Pool is empty!");
        return null;
    }
}
