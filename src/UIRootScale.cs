/*
 * Keeps an NGUI UIRoot at FixedSize scaling, every frame and also in the editor. The height it
 * picks lets the manualWidth by manualHeight design area always fit the screen.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIRootScale : MonoBehaviour
{
	private UIRoot uiRoot_;

    public int manualWidth = 1136; // カメラの幅
    public int manualHeight = 640; // カメラの高さ（manualWidth/manualHeightの比率で固定したい）

    /// <summary>
    /// Current ratio of the root transform.
    /// </summary>
    public float ratio
	{
		get
		{
			if (!uiRoot_) return 1f;
			return (float)Screen.height / uiRoot_.manualHeight;
		}
	}

    void Awake()
    {
		uiRoot_ = GetComponent<UIRoot>();
    }

    void Update()
    {
        if (!uiRoot_ || manualWidth <= 0 || manualHeight <= 0) return;

        // 現在の解像度背景の幅と高さから比率を求める。
        int height = manualHeight;
        // Above 1 means the screen is narrower than the design. E.g. 1024x768 gives
        // (768*1136)/(1024*640) ≈ 1.33, so the height becomes 852, while 1136x640 keeps 640.
        float ratio_x = (float)(Screen.height * manualWidth) / (Screen.width * manualHeight);
        if (ratio_x > 1) {
            height = (int)(height * ratio_x);
        }
        
        // 上下を詰めたくないのでこれをチェック
		if (uiRoot_.scalingStyle != UIRoot.Scaling.FixedSize)
			 uiRoot_.scalingStyle = UIRoot.Scaling.FixedSize;
		if (uiRoot_.manualHeight != height)
			 uiRoot_.manualHeight = height;
		if (uiRoot_.minimumHeight > 1)
			 uiRoot_.minimumHeight = 1;
		if (uiRoot_.maximumHeight < int.MaxValue)
			 uiRoot_.maximumHeight = int.MaxValue;
    }
}
