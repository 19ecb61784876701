/*
 * Holds references to five labels and has no behaviour of its own.
 */
using UnityEngine;

public class GUI_Challenger : MonoBehaviour {
		public UILabel timeLabel;
		public UILabel bestLabel;
		public UILabel bestValue;
		public UILabel currentLabel;
		public UILabel currentValue;
}
