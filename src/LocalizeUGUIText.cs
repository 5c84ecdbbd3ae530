/*
 * On Awake, when the device's system language is Japanese, replaces the string in this object's
 * Text with the Japanese text and applies the Japanese font, size, line spacing and vertical
 * offset.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeUGUIText : MonoBehaviour
{
    // 日本語テキスト
    [Multiline]
    public string japaneseText;

    public Font japaneseFont;

    public int japaneseFontSize;

    public float japaneseLineSpacing;

    // テキスト表示位置の調整用
    // ローカライズ後は位置がどうしても変わってしまうので位置調整する
    public float japaneseMargin;

    // 設定している言語が日本語の場合に日本語テキストに置き換えるスクリプト
	void Awake()
	{
        var uiText = this.GetComponent<Text>();
        var lang = Application.systemLanguage; //現在端末の言語を取得

        // 日本語
        if (lang == SystemLanguage.Japanese)
        {
            ////テキスト表示
            uiText.text = this.japaneseText;

            // フォント調整
            if (this.japaneseFontSize != default(int))
                uiText.fontSize = this.japaneseFontSize;

            // A null font, like a zero size, spacing or margin, leaves the Text's own setting in
            // place.
            if (this.japaneseFont != null)
                uiText.font = this.japaneseFont;

            if (this.japaneseLineSpacing != default(float))
                uiText.lineSpacing = this.japaneseLineSpacing;

            // The margin shifts the world position upward by that many units.
            if (this.japaneseMargin != default(float))
                uiText.transform.position += new Vector3(0f, this.japaneseMargin, 0f);
        }
    }
}
