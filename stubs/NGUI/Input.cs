// Stand-in for NGUI's input components (NGUI 3.x UI kit): UICamera, UIInput, UIButtonScale.
// They only keep their values; the host delivers taps itself.
using UnityEngine;

public class UICamera : MonoBehaviour {
	public LayerMask eventReceiverMask;
}

public class UIInput : MonoBehaviour {
	public string value = "";
}

public class UIButtonScale : MonoBehaviour {
}
