using UnityEngine;

/**
 * PS4用のセーブを管理するクラス
 **/ 
public class PS4SaveManager : MonoBehaviour {
}
