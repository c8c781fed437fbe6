// Stand-in for TextMesh Pro's UI text component: holds its text and colour.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TextMeshProUGUI : Graphic
	{
		public string text = string.Empty;
	}
}
