/*
 * Holds the build's platform settings as a ScriptableObject singleton, plus the host records it
 * chooses from. Instance loads the "PlatformMetaData" resource once and falls back to a default
 * object, and Clear destroys it so the next access loads again. The host getters pick entries from
 * serialized arrays by index, so the indices set in the asset must lie inside those arrays. clone
 * copies every setting from another instance, giving it new HostProp objects.
 */
using System;
using UnityEngine;

[Serializable]
public class HostProp
{
    public SystemLanguage localId;
    public bool isSimpleChinese;
    public string host;
    public int port;
}

public class PlatformMetaData : ScriptableObject
{
    public const string PLATFORM_METADATA_NAME = "PlatformMetaData";
    public const string ASSET_EXTENSION = ".asset";

    private static PlatformMetaData instance;

    [SerializeField]
    public bool isDebugMode;

    [SerializeField]
    public string version = "2.1";

    [SerializeField]
    public int versionCode = 22;

    [SerializeField]
    public bool isTestServer = true;

    [SerializeField]
    public SystemLanguage language = SystemLanguage.Chinese;

    [SerializeField]
    public bool isSimpleChinese;

    [SerializeField]
    public bool isFixedLanguage = true;

    /// <summary>
    /// -1 means no local host; IsUseLocal tests for 0 or more, and GetLocalHost indexes localHosts
    /// with it.
    /// </summary>
    [SerializeField]
    public int useLocalHostIndex = -1;

    [SerializeField]
    public HostProp[] localHosts;

    [SerializeField]
    public int slbHostIndex;

    [SerializeField]
    public HostProp[] slbProps;


    [SerializeField]
    public int testSlbHostIndex;

    [SerializeField]
    public ChannelType channelType;

    [SerializeField]
    public PlatformType platformType;

    [SerializeField]
    public HostProp[] testSlbProp;


    public static PlatformMetaData Instance
    {
        get
        {
            if (instance == null)
            {
                // Loaded once; later calls return the cached object until Clear.
                instance = Resources.Load(PLATFORM_METADATA_NAME) as PlatformMetaData;
                if (instance == null)
                {
                    // With no resource, a default object is created in memory from the field
                    // initializers, so callers still get an object.
                    instance = ScriptableObject.CreateInstance<PlatformMetaData>();
                }
            }
            return instance;
        }
    }

    public static void Clear()
    {
        if (instance == null) return;
        DestroyImmediate(instance);
        instance = null;
    }

    private static string GetWritablePath(string fileName)
    {
        // Example on iOS: dataPath "/x/App.app/Data" loses "/Data" to become "/x/App.app", is cut
        // before its last slash to "/x", and yields "/x/Documents/" plus the file name.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            string path = Application.dataPath;
            path = path.Replace("/Data", string.Empty);

            int i = path.LastIndexOf("/");
            string documentPath = path.Substring(0, path.Length - (path.Length - i));
            documentPath += "/Documents/";
            return documentPath + fileName;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            Debug.Log("android file is " + Application.persistentDataPath + "/" + fileName);
            return Application.persistentDataPath + "/" + fileName;
        }
        else
        {
            return Application.dataPath + "/../" + fileName;
        }
    }

    public SystemLanguage GetAppLanguage()
    {
        return Application.systemLanguage;
    }
    
    public SystemLanguage GetLanguage()
    {
    	// Returns the stored language only while isFixedLanguage is set, otherwise the device
    	// language.
    	if(isFixedLanguage){
        	return language;
        }
        return Application.systemLanguage;
    }

    public HostProp GetSlbProp()
    {
        // isTestServer picks both the array and its index, e.g. true reads
        // testSlbProp[testSlbHostIndex]; an index outside the array throws.
        HostProp[] HostProps = isTestServer ? testSlbProp : slbProps;
        int hostIndex = isTestServer ? testSlbHostIndex : slbHostIndex;
        return HostProps[hostIndex];
    }

    public HostProp GetLocalHost()
    {
        return localHosts[useLocalHostIndex];
    }

    public bool IsUseLocal()
    {
        return useLocalHostIndex >= 0;
    }
    public void clone(PlatformMetaData copied)
    {
        isDebugMode = copied.isDebugMode;
        version = copied.version;
        versionCode = copied.versionCode;
        isTestServer = copied.isTestServer;
        language = copied.language;
        isSimpleChinese = copied.isSimpleChinese;
        isFixedLanguage = copied.isFixedLanguage;
        useLocalHostIndex = copied.useLocalHostIndex;
        slbHostIndex = copied.slbHostIndex;
        channelType = copied.channelType;
        platformType = copied.platformType;
        testSlbHostIndex = copied.testSlbHostIndex;
        // Host arrays are rebuilt through CopyHost so later edits to either object's HostProp
        // entries do not reach the other; a null array or null entry in the source throws.
        localHosts = CopyHost(copied.localHosts);
        slbProps = CopyHost(copied.slbProps);
        testSlbProp = CopyHost(copied.testSlbProp);
    }

    private HostProp[] CopyHost(HostProp[] copyHost)
    {
        HostProp[] back = new HostProp[copyHost.Length];
        for (int i = 0; i < copyHost.Length; i++)
        {
            HostProp hp = new HostProp();
            hp.localId = copyHost[i].localId;
            hp.isSimpleChinese = copyHost[i].isSimpleChinese;
            hp.host = copyHost[i].host;
            hp.port = copyHost[i].port;
            back[i] = hp;
        }
        return back;
    }
}
