using UnityEngine;

	internal class DialogInfo {
		public int id;
		public string speaker;
		public string text;
		public string portrait;
		public string background;
		public bool isLeft;
		public bool isLast;
		//the method named in the line's Message column, which DialogUniversal sends to its messageTarget
		public string message;
		//true once that message has been sent
		public bool sended;
	}
