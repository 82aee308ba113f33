/*
 * Holds editor-side settings for grid display, a debug start and a position log. It runs in edit
 * mode through ExecuteInEditMode. Only OnEnable has behaviour: it allocates the position log. The
 * other members are public or serialized fields for the inspector.
 */
using UnityEngine;

/// <summary>
/// グリッドを表示したりする
/// 便利機能のウィンドウです
/// </summary>
[ExecuteInEditMode]
public class ToolWindow : GfMonoBehaviour
{
    // グリッド設定
    public bool enableXgrid = false;
    /// <summary>
    /// Each grid axis is toggled by its own flag and drawn in the matching colour below.
    /// </summary>
    public bool enableYgrid = false;
    public bool enableZgrid = false;

    // グリッドの色
    public Color gridColorX = Color.red;
    public Color gridColorY = Color.green;
    public Color gridColorZ = Color.blue;

	void Update()
	{

	}
	        /// <summary>
	        /// The debug start fields are plain data. Nothing in this class reads them.
	        /// </summary>
	        public bool enableDebugStart  = false;
        public int startDataIndex;

        public Vector3[] playerPosLog;
        public int posLogIndex = 0;
        public float startTime = 0.0f;
        public float endTime;

        public Vector3[] debugiInitPos = new Vector3[10];

        // グリッドサイズ
        [SerializeField]
        private float gridSize = 5;
		
		public void OnEnable()
		{
			// Each enable replaces the log with a new 36000-entry array, so earlier entries are
			// discarded.
			playerPosLog = new Vector3[36000];
		}
        public bool createPeanutsToolFoldout = false;
        public float peanutsCreviceLength = 1.0f;
        public float peanutsHeight = 2.0f;
}
