/*
 * On Start, any system language other than Japanese replaces the Text with englishText; Japanese
 * keeps the text the component already has.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CommonLibrary
{
	[RequireComponent(typeof(Text))]
	public class TextLocalizer : MonoBehaviour
	{
		[TextArea(3, 5)]
		public string englishText;
		public int englishFontSize;

		void Start()
		{
			var text = GetComponent<Text>();

			if (Application.systemLanguage != SystemLanguage.Japanese) {
				text.text = this.englishText;
				// A size of 0 keeps the component's own font size.
				if (this.englishFontSize != 0) {
					text.fontSize = this.englishFontSize;
				}
			}
		}
	}
}
