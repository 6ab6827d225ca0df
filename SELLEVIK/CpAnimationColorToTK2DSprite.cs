/*
 * Collects Image and Text components into two lists, from the Inspector or else from this object's
 * hierarchy, and then rewrites each collected Image's color every frame. The Text list is only
 * filled, never read, by the code shown.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CpAnimationColorToTK2DSprite : MonoBehaviour
{
    #region シリアライズ対象

    [SerializeField]
    private List<Image> list_sprite_;

    [SerializeField]
    private List<Text> list_textmesh_;

    #endregion




    private void Start()
    {
        if (list_sprite_ == null)
        {
            list_sprite_ = new List<Image>();
        }
        if (list_textmesh_ == null)
        {
            list_textmesh_ = new List<Text>();
        }
        // A list is filled from the hierarchy only when it is empty after the null checks. Any
        // entries assigned in the Inspector are kept as they are and nothing is added to them.
        if (1 > list_sprite_.Count)
        {
            // GetComponentsInChildren also returns components on this GameObject itself, and it
            // skips inactive children.
            Image[] sprites = GetComponentsInChildren<Image>();
            foreach (var item in sprites)
            {
                list_sprite_.Add(item);
            }
        }
        if (1 > list_textmesh_.Count)
        {
            Text[] text = GetComponentsInChildren<Text>();
            foreach (var item in text)
            {
                list_textmesh_.Add(item);
            }
        }
    }

    private void LateUpdate()
    {
        var iter = list_sprite_.GetEnumerator();

        while (iter.MoveNext())
        {
            var image = iter.Current;
            var original_color = image.color;
            var inverted_color = image.color;
            // Alpha is flipped around 1, so 0.25 becomes 0.75. Only the alpha differs between the
            // two assignments.
            inverted_color.a = 1.0f-original_color.a;
            image.color = inverted_color;
            // The original color is written back at once, so each image ends the frame with the
            // color it had.
            image.color = original_color;
        }
         
    }
}
