/*
 * A selectable sub-list entry that plays open, close, idle or wait animator states and fills
 * numbered child text boxes from the message table.
 */
using UnityEngine;

public class SubListMenu : SelectableObject {

	new protected void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// 表示非表示を設定する
	/// </summary>
	/// <param name="isOpen"></param>
	public void SetsOpenClose(bool isOpen, bool isUseAnimation)
	{
		if(isUseAnimation)
		{
			if(isOpen)
			{
				animator.Play("open");
			}
			else
			{
				animator.Play("close");
			}
		}
		else
		{
			if(isOpen)
			{
				animator.Play("idle");
			}
			else
			{
				animator.Play("wait");
			}
		}
	}

	/// <summary>
	/// テキストを変更する
	/// </summary>
	/// <param name="textLabel"></param>
	/// <param name="textBoxIndex"></param>
	public void SetText(string textLabel , int textBoxIndex)
	{
		//適用先のボディ名
		string textBoxName = "text" + textBoxIndex.ToString("00");
		
		// Box names carry a two-digit index, so index 3 targets "text03". If the child or its
		// TextMesh is missing, the text is left unchanged.
		Transform childTransform = this.transform.FindChild(textBoxName);
		if(childTransform)
		{
			TextMesh textMesh = childTransform.GetComponent<TextMesh>();
			if(textMesh)
			{
				textMesh.text = GameSystem.globalData.messageData.GetMessage(textLabel);
			}
		}
	}


}
