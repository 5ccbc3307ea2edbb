/*
 * When the object wakes, picks one of two sprites for each of two renderers from the static
 * IsChinese flag.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Global
{
    /// <summary>
    /// It must be set before a LanguageInGameScene wakes, because Awake reads it only once.
    /// </summary>
    public static bool IsChinese = false;
}

public class LanguageInGameScene : MonoBehaviour
{
    [SerializeField] public SpriteRenderer gd_1;
    [SerializeField] public SpriteRenderer gd_6;

    [SerializeField] public List<Sprite> Gd_1;
    [SerializeField] public List<Sprite> Gd_6;

    // Start is called before the first frame update
    void Start()
    {
        
    }

     void Awake()
    {
        // Index 0 is used when the flag is set and index 1 otherwise, so each list needs two
        // sprites.
        if (Global.IsChinese)
        {
            gd_1.sprite = Gd_1[0];
            gd_6.sprite = Gd_6[0];
        }
        else
        {
            gd_1.sprite = Gd_1[1];
            gd_6.sprite = Gd_6[1];
        }
    }
}
