/*
 * On devices whose system language is not Japanese, replaces the attached Image's sprite with
 * englishSprite and resizes it to that sprite's native size; Japanese devices keep the sprite set
 * in the editor.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 言語ごとに画像を変える
/// </summary>
[RequireComponent(typeof(Image))]
public class ImageLocalizer : MonoBehaviour {
    [SerializeField]
    private Sprite englishSprite;
    void Start ()
    {
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            var image = GetComponent<Image>();
            image.sprite = englishSprite;
            image.SetNativeSize();
        }
    }
}
