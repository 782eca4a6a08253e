/*
 * Holds the sign panel's resource path, first sign id, a label format and sign nodes.
 */
using UnityEngine;

public class SignController : UIRootComponent {

    private static string GUI_PATH = "Divine/SignPanel";

    private static int FIRST_SIGN_ID = 101;

    private static string SINGLE_FORMAT = "0{0}.{1}";

    public GameObject[] signNodes_;
}
