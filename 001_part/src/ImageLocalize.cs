/*
 * Replaces an image at Awake with a texture loaded from Resources. The path is built from
 * basePath, an optional platform folder, the current language from GameSystem.globalData and
 * textureName. For the Texture type it sets mainTexture on each renderer material whose name
 * matches materialName; for Texture2D it builds a new Sprite over the loaded texture. If the load
 * fails, the existing image stays as it was.
 */
using UnityEngine;

public class ImageLocalize : MonoBehaviour {
	// プラットフォーム別、言語別、プラットフォーム/言語の組み合わせ
	public enum LocalizeType
	{
		LocalizeTypePlatform,
		LocalizeTypeLanguage,
		LocalizeTypePlatformAndLanguage
	}

	// ２D、SpriteRenderer
	public enum Type
	{
		Texture,	// UiTexture
		Texture2D	// SpriteRenderer
	}

	[SerializeField] private Type type;
	[SerializeField] private string materialName = string.Empty;        // 対象となるマテリアル
	[SerializeField] private string basePath = string.Empty;            // アセットパス(Assets/Resources以下から、拡張子なし、プラットフォーム/言語はパスに入れない)
	[SerializeField] private string textureName = string.Empty;         // テクスチャ名
	[SerializeField] private LocalizeType localizeType = LocalizeType.LocalizeTypeLanguage; //プラットフォーム別、言語別、プラットフォーム/言語の組み合わせ
	[SerializeField] private Vector2 spriteCenter = new Vector2(0.5f, 0.5f);		// 中心座標

	// 使用するプラットフォームか
	private bool isUsePlatform
	{
		get {return localizeType == LocalizeType.LocalizeTypePlatform ||
						localizeType == LocalizeType.LocalizeTypePlatformAndLanguage;}
	}
	// 使用する言語か
	private bool isUseLanguage
	{
		get {return localizeType == LocalizeType.LocalizeTypeLanguage ||
            			localizeType == LocalizeType.LocalizeTypePlatformAndLanguage;}
	}

	// 開始時
	void Awake()
	{
		// UiTexture
		if (type == Type.Texture)
		{
			if (gameObject.renderer) {
				SetLocalizeTexture();
			}
		}
		// Sprite
		else if (type == Type.Texture2D)
		{
			SpriteRenderer renderer = gameObject.GetComponent<SpriteRenderer>();
			if (renderer)
			{
				SetLocalizeSprite();
			}
		}
	}

	// Texture
	void SetLocalizeTexture()
	{
		foreach (var material in gameObject.renderer.materials)
		{
			// Materials read through renderer.materials carry the " (Instance)" suffix, so it is
			// stripped before comparing with materialName.
			string orgMatName = material.name.Replace(" (Instance)", string.Empty);	// (Instance)と付いてしまう対策
			if (orgMatName == materialName)
			{
				// テクスチャパス
				string language = GameSystem.globalData.language.ToString();
				string resourcePath = GetResourcePath(language);
				
				// tetureロード
				Object localizeObj = Resources.Load(resourcePath);                                
				// 複製
				if (localizeObj)
				{
					// A copy of the loaded asset is assigned, not the loaded asset itself.
					material.mainTexture = (Instantiate(localizeObj) as Texture);
				}
			}
		}
	}
	// Sprite
	void SetLocalizeSprite()
	{
		SpriteRenderer renderer = gameObject.GetComponent<SpriteRenderer>();

		// テクスチャパス
		string language = GameSystem.globalData.language.ToString();
		string resourcePath = GetResourcePath(language);
		
		// tetureロード
		Object localizeObj = Resources.Load(resourcePath);                                
		// 複製
		if (localizeObj) {
			Sprite orgSprite = renderer.sprite;
			
			// The old sprite's rect is reused on the new texture, with spriteCenter as pivot and
			// one pixel per unit.
			Sprite newSprite = Sprite.Create(Instantiate(localizeObj) as Texture2D, orgSprite.rect, spriteCenter, 1f);
			newSprite.name = renderer.sprite.name + "_" + language.ToString();
			
			renderer.sprite = newSprite;
		}
	}
	
	// テクスチャのパス
	string GetResourcePath(string language) {
		// Example with basePath "Ui/Title", textureName "logo" and language "Japanese": language
		// mode gives "Ui/Title/Japanese/logo", platform mode gives "Ui/Title/Windows/logo", and
		// the combined mode gives "Ui/Title/Windows/Japanese/logo".
		return basePath + "/" + GetPlatformPath(language) + GetLanguagePath(language) + "/" + textureName;
	}
	// プラットフォームのパス
	string GetPlatformPath(string language) {
		string platform = string.Empty;
		if (isUsePlatform) {
			// The platform folder is always "Windows", and the slash is added only when a language
			// folder follows.
			platform = "Windows";
			if (isUseLanguage) {
				platform += "/";
			}
		}
		return platform;
	}
	// 言語のパス
	string GetLanguagePath(string language) {
		string language_ = string.Empty;
		if (isUseLanguage) {
			language_ = language;
		}
		return language_;
	}
}
