/*
 * Concrete message window that binds the base class's root and page-icon animators and its text
 * rows to fixed child paths.
 */
using UnityEngine;

public class MessageWindow : MessageWindowBase {


	protected override void SetAnimator () {

		rootAnimator	= transform.FindChild ("root").GetComponent<AnimatorScript>();
		pageIconAnimator = transform.FindChild ("root/next_icon/root").GetComponent<AnimatorScript>();
	}

	protected override void SetTextMesh () {
		// テキストタイプの数だけ生成
		for (int i = 0; i < textLineNum; i++) {
		
			// Row 0 maps to root/Text/TextBox01/text_01 and row 2 maps to TextBox03/text_03.
			string pathName = "root/Text/TextBox"
				+ (i+1).ToString ("00") 
				+ "/text_" 
				+ (i+1).ToString ("00");
			textMesh [i] = transform.FindChild (pathName).GetComponent<TextMesh> ();
			textMesh [i].text = string.Empty;
		}
	}
}
