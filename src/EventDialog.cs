/*
 * Shows an event page in a WebViewObject fitted inside the dialog frame. Show turns the local
 * positions of four marker objects into pixel margins from the screen edges. WindowOpen applies
 * those margins and loads the page once the open animation ends. The close button hides the web
 * view in a timed coroutine, then asks dialogBase to close, which ends in WindowClose destroying
 * the object.
 */
using UnityEngine;
using System.Collections;
using System;

public class EventDialog : MonoBehaviour
{
		public AudioClip SEKettei;
		public HomeMenuDialogBase dialogBase;
		public float zPosition;
		private Action OnComplete;
		private Action OnClose;
		private bool isPlaying_;	//ボタンを受付制御

		public GameObject topObject;
		public GameObject bottomObject;
		public GameObject leftObject;
		public GameObject rightObject;
		
		/// <summary>
		/// Margins in screen pixels, filled by Show and read by WindowOpen.
		/// </summary>
		private int top_;
		private int bottom_;
		private int left_;
		private int right_;

		public WebViewObject view;
		private UIRoot root_;

		// Use this for initialization
		void Start ()
		{
				Initialize ();
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}
	
		//! @brief 初期化
		void Initialize ()
		{
				transform.localPosition = new Vector3 (0.0f, 0.0f, zPosition);
				gameObject.collider.enabled = true;	//誤タップ防止用
		}
		
		public void Show (UIRoot root, Action onComplete = null, Action onClose = null)
		{

				OnComplete = onComplete;
				OnClose = onClose;
				root_ = root;
				
				// ここでwebview用の表示座標計算をする
				int topV = Mathf.RoundToInt (topObject.transform.localPosition.y / root_.pixelSizeAdjustment);
				int bottomV = Mathf.RoundToInt (bottomObject.transform.localPosition.y / root_.pixelSizeAdjustment);
				int leftV = Mathf.RoundToInt (leftObject.transform.localPosition.x / root_.pixelSizeAdjustment);
				int rightV = Mathf.RoundToInt (rightObject.transform.localPosition.x / root_.pixelSizeAdjustment);
				
				// Each margin is the distance from a screen edge to its marker. On a 640×1136
				// screen with pixelSizeAdjustment 1, a top marker at y 400 gives 568 − 400 = 168,
				// a bottom marker at y −400 gives 568 + (−400) = 168, and a left marker at x −280
				// gives 320 − 280 = 40.
				top_ = (int)((NGUITools.screenSize.y / 2f) - topV);
				bottom_ = (int)((NGUITools.screenSize.y / 2f) + bottomV);
				left_ = (int)((NGUITools.screenSize.x / 2f) + leftV);
				right_ = (int)((NGUITools.screenSize.x / 2f) - rightV);
		
				dialogBase.OnCompleteScaleDown = WindowClose;
				dialogBase.OnCompleteScaleUp = WindowOpen;
				dialogBase.ShowStart ();
		}
	
		void WindowOpen ()
		{
				isPlaying_ = false;
				
				view.Init (null);
				
				view.SetMargins (left_, top_, right_, bottom_);
				view.SetVisibility (true);

				view.LoadURL ("http://notice.bowling-game.example/bowling/api/" + GameData.Instance.linkEventPage);
		}
		
		void WindowClose ()
		{
				if (OnComplete != null) {
						OnComplete ();
				}
				if (OnClose != null) {
						OnClose ();
				}

				gameObject.collider.enabled = false;
				isPlaying_ = false;
				
				Destroy (gameObject);
		}
	
		//! @brief ×ボタン
		public void OnClickClose ()
		{
				if (isPlaying_) {
						return;
				}
				isPlaying_ = true;
		
				TinyAudio.PlaySE (SEKettei);
		
				// Started by name, so the string must match CloseInformation; isPlaying_ stays
				// set, blocking repeat taps until WindowClose.
				StartCoroutine ("CloseInformation");
		}
		
		IEnumerator CloseInformation ()
		{
				yield return new WaitForSeconds (0.5f);
				
				view.SetVisibility (false);

				yield return new WaitForSeconds (0.5f);

				dialogBase.OnClickClose (false);
		}

}
