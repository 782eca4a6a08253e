/*
 * Build settings read by other code: version numbers, default host and port, timeout, crypt key,
 * IV and sign parameters, and payment URLs. DEVELOP_MODE, CRYPT_SIGN and CRYPT_SIGN_NAME are
 * static fields that can change at runtime, while the const members are compiled into the code
 * that uses them.
 */
using UnityEngine;


public class SystemConstant{
    /// <summary>
    /// While true, SystemStartup skips the channel-based language adjustment in GetVersionSuccess.
    /// </summary>
    public static bool DEVELOP_MODE = true;


	/// <summary>
	/// SystemStartup clears cached configs when the saved game version is lower than this value.
	/// </summary>
	public const int GAME_VERSION =54;
	public const string VERSION = "2.1f";
	public const int VERSION_CODE = 22;
	public const string VERSION_DEV = "20140102_1";
	
	
	public const string SYSTEM_GPID = "10000";
	
	public static string CRYPT_SIGN = "YOUR_SIGN_SECRET";
	public static string CRYPT_SIGN_NAME = "sign"; 
	public const int LIMIT_TIMEOUT = 10;
	public const bool IS_USE_LOCAL = false;
	public const string LOCAL_HOST = "203.0.113.10";
	public const int LOCAL_PORT = 1234;   //local
	
	public const string CRYPT_KEY = "YOUR_KEY";
	public const string CRYPT_IV = "YOUR_IV_";
	
	
	
	public const string VELNEVIA_ANDROID_PAY_URL="http://203.0.113.20/?action=googleplay&resource_id=1124095";
	
	public const string VELNEVIA_APPSTORE_PAY_URL="http://203.0.113.20/?action=appstore&resource_id=1124063";
}
