/*
 * Keeps one object per name across scene loads, because an object whose name is already registered
 * destroys itself in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoNotDestroyOnLoad_perName : MonoBehaviour
{
    public static List<string> list = new List<string>();

    void Awake()
    {
        if (list.Contains(this.name))//只允许创建一个同名物体
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        DontDestroyOnLoad(this.gameObject);//不允许删除
        list.Add(this.name);
    }

    void Update()
    {
    }
}
