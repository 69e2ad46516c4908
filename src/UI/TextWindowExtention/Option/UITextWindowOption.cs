/*
 * Base for text window parts: a body object toggled for visibility and a UILabel whose text is
 * read and written directly through Label.
 */
namespace UI.TextWindowExtention.Option
{
	using UnityEngine;

	public class UITextWindowOption : MonoBehaviour
	{
		[SerializeField] private GameObject body;
		[SerializeField] private UILabel label;


		/// <summary>
		/// 表示
		/// </summary>
		public bool IsActive
		{
			get{ return body.activeSelf; }
			set{ body.SetActive(value); }
		}

		/// <summary>
		/// ラベル
		/// </summary>
		public string Label
		{
			get{ return label.text; }
			set{ label.text = value; }
		}
	}
}
