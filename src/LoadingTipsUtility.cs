/*
 * Hands out loading tips in shuffled order from one shared instance. Until Initialize receives the
 * asset, GetTips returns a blank tip. After that, each tip appears once per pass, and a new
 * shuffle starts when a pass ends.
 */
using UnityEngine;

public class LoadingTipsUtility
{
		LoadingTips loadingTips;
		int current;
		int[] indices;
	
	
	
		/// <summary>
		/// 唯一のインスタンスを取得する
		/// </summary>
		/// <value>The instance.</value>
		public static LoadingTipsUtility Instance {
				get {
						if (sharedInstance == null) {
								sharedInstance = new LoadingTipsUtility ();
						}
			
						return sharedInstance;
				}
		}
	
		private LoadingTipsUtility ()
		{
		}
	
		public LoadingTips.Detail GetTips ()
		{
				LoadingTips.Detail tip;
				if (loadingTips == null) {
						tip = new LoadingTips.Detail();
						tip.subtitle = string.Empty;
						tip.description = string.Empty;
				} else {
						int index = indices [current];
						if (++current >= indices.Length) {
								Shuffle ();
						}
						tip = loadingTips.details [index];
				}
				return tip;
		}
	
		public void Initialize (LoadingTips loadingTips)
		{
				this.loadingTips = loadingTips;
				indices = new int[loadingTips.details.Length];
				for (int i = 0; i < indices.Length; i++) {
						indices [i] = i;
				}
				Shuffle ();
		}
	
		private void Shuffle ()
		{
				int n = indices.Length;
				while (n > 1) {
						// Int Random.Range excludes its upper bound. With 3 tips, slot 2 swaps
						// with one of slots 0 to 2, then slot 1 swaps with slot 0 or 1.
						int k = Random.Range (0, n--);
						int temp = indices [k];
						indices [k] = indices [n];
						indices [n] = temp;
				}
				current = 0;
		}

		private static LoadingTipsUtility sharedInstance;
}
