using UnityEngine;

namespace Rev
{
	/// <summary>
	/// マテリアル再生
	/// Sits on a character model beside its animation. AnimeBase hands it each animation state it
	/// plays, and it shows or hides the model's renderers.
	/// </summary>
	public class MaterialPlay : MonoBehaviour
	{
		/// <summary>
		/// true hides the model's renderers, false shows them again.
		/// </summary>
		public bool notReflectVisibility;

		bool visibilityApplied;

		/// <summary>
		/// アニメ設定
		/// The models here carry no material animation, so nothing follows the state.
		/// </summary>
		public void SetAnime(AnimationState state)
		{
		}

		/// <summary>
		/// 非表示にする
		/// </summary>
		public void SetVisibityOff()
		{
			notReflectVisibility = true;
			ApplyVisibility();
		}

		void LateUpdate()
		{
			if (visibilityApplied != notReflectVisibility)
			{
				ApplyVisibility();
			}
		}

		void ApplyVisibility()
		{
			foreach (Renderer r in GetComponentsInChildren<Renderer>())
			{
				r.enabled = !notReflectVisibility;
			}
			visibilityApplied = notReflectVisibility;
		}
	}
}
