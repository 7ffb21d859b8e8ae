using UnityEngine;

	internal class DialogInfo {
		public int id;
		public string speaker;
		public string text;
		public string portrait;
		public string background;
		public bool isLeft;
		public bool isLast;
	}
