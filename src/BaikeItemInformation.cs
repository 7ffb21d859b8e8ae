/*
 * Forwards a click on its object to BaiKeManager.instance to show the BaiKeItem it holds.
 */
using UnityEngine;

	public class BaikeItemInformation : MonoBehaviour {
	
		public BaiKeItem baikeitem;

		void OnClick() {
			BaiKeManager.instance.ShowBaikeItem(baikeitem);
		}
	}
