/*
 * Boots the app. Start loads the language and shows the icon, then AndriodInit shows the loading
 * indicator, builds the permission flag table and starts the OBB step. DownLoadObb may first
 * insist on the external storage permission through RequestPremission, then fetches or confirms
 * the expansion file while reporting progress in the texts and fill image. Its completion callback
 * starts Startup, which loads scene index 1. Denied permissions are remembered in a PlayerPrefs
 * bitmask so later requests can offer a route to the app settings page, and off Android the
 * dialogs and permission results are random draws after one second.
 */
using ZenmeNia;
using ZenmeNia.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game
{
    public class GameStartup : MonoBehaviour
    {
        /// <summary>
        /// Null until DownLoadObb asks the manager for it; ResumeDownLoad checks for null before
        /// use.
        /// </summary>
        private IGooglePlayObbDownloader m_ObbDownloader;

        [SerializeField]
        private GameObject _loadingIndicatorGp;

        [SerializeField]
        private GameObject m_Icon;

        [SerializeField]
        private Text m_ProcressText;

        [SerializeField]
        private Text m_SeverState;

        /// <summary>
        /// Optional progress bar; DownLoadObb checks it for null before setting fillAmount, unlike
        /// the two text fields.
        /// </summary>
        [SerializeField]
        private Image m_Loading;

        //googlePlay will tell u
        [SerializeField]
        private string publicKey;

        /// <summary>
        /// AndriodInit uses this only when the serialized publicKey is left empty in the Inspector.
        /// </summary>
        private readonly string GOOGLE_PUBLIC_KEY = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";

		private void Start()
        {
			TallenorLanguageSetting.LoadLanguage();
			m_Icon.SetActive(true);
			AndriodInit();
		}

		private IEnumerator Startup()
        {
            yield return new WaitForEndOfFrame();
            // 第一层的启动Process 只保留最基本的初始化，减少时间
            // 这里只加载Logo，剩下的第二层的Process再做
            yield return new WaitForEndOfFrame();

            // Loads by build index, so the scene order in the build settings decides which scene
            // follows this one.
            SceneManager.LoadScene(1);
        }

        #region Android Permission

        /// <summary>
        /// the map of each Permission and Flag
        /// </summary>
        private Dictionary<string, int> mPermissionFlagsMapping;

        //the flag to whether have Requested
        private string mPermissionRequestFlag = "PermissionRequestFlag";

        public const string PERMISSION_READ_EXTERNAL_STORAGE = "android.permission.READ_EXTERNAL_STORAGE";
        public const string PERMISSION_WRITE_EXTERNAL_STORAGE = "android.permission.WRITE_EXTERNAL_STORAGE";
        public const string PERMISSION_CAMERA = "android.permission.CAMERA";

        /// <summary>
        /// Must run before RequestPremission, which reads mPermissionFlagsMapping without a null
        /// check.
        /// </summary>
        private void InitPermissionFlagMapping()
        {
            Debug.LogWarning("SystemInfo.operatingSystem is:" + SystemInfo.operatingSystem);
            int majorVersion;
            // The major version after the prefix is parsed, so "Android OS 9 ..." gives 9 and
            // "Android OS 10 ..." gives 10. If parsing fails, majorVersion stays 0 and the
            // text-to-speech and dialog theme setup are skipped.
            string version = SystemInfo.operatingSystem.Replace("Android OS ", string.Empty);
            int.TryParse(version.Split('.', ' ')[0], out majorVersion);
            if (majorVersion >= 4)
            {
                EtceteraAndroid.initTTS();
                EtceteraAndroid.setAlertDialogTheme(2);
            }

            // Camera uses bit 1 while read and write storage share bit 2, so a denial of either
            // storage permission is remembered for both.
            mPermissionFlagsMapping = new Dictionary<string, int>();

            mPermissionFlagsMapping.Add(PERMISSION_CAMERA, 1);
            mPermissionFlagsMapping.Add(PERMISSION_READ_EXTERNAL_STORAGE, 2);
            mPermissionFlagsMapping.Add(PERMISSION_WRITE_EXTERNAL_STORAGE, 2);
        }

        /// <summary>
        /// Ends by passing the result to pEndAction; a permission missing from the flag table skips
        /// every check and reports false. A granted permission returns true at once. If Android
        /// asks for a rationale, a one-button dialog is shown and the request follows. Otherwise a
        /// stored denial bit turns the request into a Settings/Cancel dialog.
        /// </summary>
        public IEnumerator RequestPremission(string pPermission, string pRequestRationale, Action<bool> pEndAction)
        {
            bool granted = false;

            Debug.LogWarning("RequestPremission: [" + pPermission + "] " + pRequestRationale);

            if (mPermissionFlagsMapping.ContainsKey(pPermission))
            {
                var wrapper = NoPSDKAndroidPermissionsWrapper.Instance;

                bool shouldShowRationale = false;
                bool shouldRequested = true;

                if (wrapper.CheckSelfPermission(pPermission))
                {
                    granted = true;
                    shouldRequested = false;
                }
                else if (wrapper.ShouldShowRequestPermissionRationale(pPermission))
                {
                    Debug.Log("RequestPremission: ShouldShowRequestPermissionRationale -> true");
                    shouldShowRationale = true;
                }
                else
                {
                    // PlayerPrefs.GetInt returns 0 for a key never written, so on a first run no
                    // bit is set and the request goes straight ahead.
                    int currentFlags = PlayerPrefs.GetInt(mPermissionRequestFlag);
                    if ((currentFlags & mPermissionFlagsMapping[pPermission]) != 0)
                    {
                        shouldShowRationale = true;
                        shouldRequested = false;
                        Debug.Log("RequestPremission: already request");
                    }
                }

                if (shouldShowRationale)
                {
                    Debug.Log("RequestPremission: show request rationale");

                    string title = "Message";
                    string okButton = "OK";
                    string cancelButton = string.Empty;

                    // Only the settings route gets two buttons; the rationale-before-request case
                    // passes an empty second label, which ShowAlert shows as a single-button
                    // alert.
                    if (!shouldRequested)
                    {
                        okButton = "Settings";
                        cancelButton = "Cancel";
                    }

                    bool clickOK = false;
                    yield return StartCoroutine(ShowAlert(title, pRequestRationale, okButton, cancelButton, (ok) =>
                    {
                        clickOK = ok;
                    }));

                    // Example: write storage was denied once, so bit 2 is set; tapping Settings
                    // opens the settings page and, after two frames, the permission is requested
                    // again. Tapping Cancel or dismissing the dialog quits the app.
                    if (!shouldRequested && clickOK)
                    {
                        Debug.Log("RequestPremission: OpenAppSettings start");
                        OpenAppSettings();
                        yield return new WaitForEndOfFrame();
                        yield return new WaitForEndOfFrame();
                        shouldRequested = true;
                        Debug.Log("RequestPremission: OpenAppSettings end");
                    }
                    else if (!shouldRequested && !clickOK)
                    {
                        Application.Quit();
                    }
                }

                if (shouldRequested)
                {
                    Debug.Log("RequestPremission: request start");

                    bool processing = true;
                    // Only the entry matching pPermission sets granted, but processing is cleared
                    // even when no entry matches, so the wait loop ends as soon as any result
                    // event arrives.
                    Action<string[], bool[]> requestResultEvent = (permissions, grants) =>
                    {
                        for (int i = 0; i < permissions.Length; i++)
                        {
                            Debug.Log("RequestPremission: [" + permissions[i] + "]<->[" + pPermission + "]: " + grants[i]);

                            if (permissions[i] == pPermission)
                            {
                                granted = grants[i];
                                break;
                            }
                        }

                        processing = false;
                    };

                    // Attached before RequestPermissions so the result for this request reaches
                    // the handler, and detached afterwards so later requests do not run it.
                    wrapper.OnRequestPermissionsResultEvent += requestResultEvent;
                    //do request
                    wrapper.RequestPermissions(pPermission);

                    if (Application.platform == RuntimePlatform.Android)
                    {
                        while (processing)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                    }
                    else
                    {
                        // Outside Android no event is awaited; after one second granted is a
                        // random draw with about even odds, which lets the whole flow run in the
                        // editor.
                        yield return new WaitForSeconds(1f);
                        granted = UnityEngine.Random.value < 0.5f;
                        processing = false;
                    }

                    wrapper.OnRequestPermissionsResultEvent -= requestResultEvent;

                    // Marks this permission's bit as denied; the next call uses it to switch to
                    // the Settings dialog when Android offers no rationale.
                    if (!granted)
                    {
                        //记录当前权限是已经请求过但失败了
                        int currentFlags = PlayerPrefs.GetInt(mPermissionRequestFlag);
                        currentFlags |= mPermissionFlagsMapping[pPermission];
                        PlayerPrefs.SetInt(mPermissionRequestFlag, currentFlags);
                        PlayerPrefs.Save();
                    }

                    Debug.Log("RequestPremission: request end -> granted: " + granted);
                }
            }

            if (pEndAction != null)
            {
                pEndAction(granted);
            }
        }

        //native ios/android
        private IEnumerator ShowAlert(string pTitle, string pMessage, string pButtonOne, string pButtonTwo, Action<bool> pEndAction)
        {
            // Reports true only when the clicked button's label equals pButtonOne; the second
            // button and cancelling both report false.
            bool clickOne = false;
            bool processing = true;
            bool onlyOneButton = string.IsNullOrEmpty(pButtonTwo);
            Action<string> clickEvent = (button) =>
            {
                clickOne = button == pButtonOne;
                processing = false;
            };

            Action cancelEvent = () =>
            {
                clickOne = false;
                processing = false;
            };

            // Handlers are attached before the alert is shown and detached after the wait, so
            // later dialogs do not fire this call's handlers.
            EtceteraAndroidManager.alertButtonClickedEvent += clickEvent;
            EtceteraAndroidManager.alertCancelledEvent += cancelEvent;

            if (onlyOneButton)
            {
                EtceteraAndroid.showAlert(pTitle, pMessage, pButtonOne);
            }
            else
            {
                EtceteraAndroid.showAlert(pTitle, pMessage, pButtonOne, pButtonTwo);
            }

            if (Application.platform == RuntimePlatform.Android)
            {
                // Polls every frame until a click or cancel event clears processing; there is no
                // timeout.
                while (processing)
                {
                    yield return null;
                }
            }
            else
            {
                // Off Android the button choice is a random draw after one second.
                yield return new WaitForSeconds(1f);
                clickOne = UnityEngine.Random.value < 0.5f;
                processing = false;
            }

            EtceteraAndroidManager.alertButtonClickedEvent -= clickEvent;
            EtceteraAndroidManager.alertCancelledEvent -= cancelEvent;

            if (pEndAction != null)
            {
                pEndAction(clickOne);
            }
        }

        /// <summary>
        /// Builds an ACTION_APPLICATION_DETAILS_SETTINGS intent with a "package:" URI for this app
        /// and starts it from Unity's current activity; the call returns at once, and
        /// RequestPremission waits only two frames before requesting again.
        /// </summary>
        private void OpenAppSettings()
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass settingsClass = new AndroidJavaClass("android.provider.Settings");
            string value = settingsClass.GetStatic<string>("ACTION_APPLICATION_DETAILS_SETTINGS");
            string pkg = currentActivity.Call<string>("getPackageName");
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObj = uriClass.CallStatic<AndroidJavaObject>("parse", ("package:" + pkg));
            //android.settings.APPLICATION_DETAILS_SETTINGS
            AndroidJavaObject settings_APP_DETAILS = new AndroidJavaObject("android.content.Intent", value, uriObj);
            currentActivity.Call("startActivity", settings_APP_DETAILS);
        }


        /// <summary>
        /// onloadFinish runs only once an OBB path is present; when no downloader is returned, a
        /// failure text is shown and the callback never runs, so Startup is not reached.
        /// </summary>
        IEnumerator DownLoadObb(Action onloadFinish)
        {
            Debug.LogError("start DownLoadObb");
            AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION");
            int ver = version.GetStatic<int>("SDK_INT");
            // On API levels 23 and 24 the storage request repeats until it is granted; once a
            // denial is stored, each round shows the Settings/Cancel dialog, and Cancel quits.
            if (ver == 23 || ver == 24)
            {
                bool res = false;
                while (res == false)
                {
                    yield return StartCoroutine(RequestPremission(PERMISSION_WRITE_EXTERNAL_STORAGE, "Acrobat star show requires access to external storage in order to install and save game data, such as progress and preferences.", (passed) =>
                    {
                        res = passed;
                    }));
                }
            }



            m_ObbDownloader = GooglePlayObbDownloadManager.GetGooglePlayObbDownloader();
            // The null-conditional leaves the state text null when no downloader is returned; that
            // case is handled by the else branch below.
            m_SeverState.text = m_ObbDownloader?.GetDownloadState().GetOBBDownloadStateStr();
            m_ProcressText.text = "Checking assets...";



            if (m_ObbDownloader != null)
            {
                m_ObbDownloader.PublicKey = this.publicKey;
                string mainPath = m_ObbDownloader.GetMainOBBPath();
                // When no main OBB path is returned, a fetch is started and polled every 0.2
                // seconds; otherwise the callback runs after a one-second pause.
                if (mainPath == null)
                {
                    m_ObbDownloader.FetchOBB();
                    // The loop leaves only through the yield break in the finished branch; with
                    // 50,000,000 of 200,000,000 bytes done the bar shows 0.25 and the text reads
                    // "50MB / 200MB".
                    while (true)
                    {
                        yield return new WaitForSeconds(0.2f);
                        DownloadProgressInfo info = m_ObbDownloader.GetDownloadProgressInfo();
                        OBBDownloadState curState = m_ObbDownloader.GetDownloadState();
                        m_SeverState.text = curState.GetOBBDownloadStateStr();
                        // Progress is drawn only once both counters are positive, which also keeps
                        // the fill division away from a zero total.
                        if (info.OverallTotal > 0 && info.OverallProgress > 0)
                        {
                            // In the completed state the total appears on both sides and the bar
                            // is filled completely.
                            if (curState == OBBDownloadState.STATE_COMPLETED)
                            {
                                m_ProcressText.text = string.Format("Downloading assets : {0} / {1}", HumanReadableFilesize(info.OverallTotal), HumanReadableFilesize(info.OverallTotal));
                                if (m_Loading != null)
                                {
                                    m_Loading.fillAmount = 1;
                                }
                            }
                            else
                            {
                                m_ProcressText.text = string.Format("Downloading assets : {0} / {1}", HumanReadableFilesize(info.OverallProgress), HumanReadableFilesize(info.OverallTotal));
                                if (m_Loading != null)
                                {
                                    m_Loading.fillAmount = (float)info.OverallProgress / info.OverallTotal;
                                }
                            }
                            // Both a main path and the downloader's finish flag are required
                            // before handing over; the one-second wait keeps "Extracting files..."
                            // on screen.
                            if (m_ObbDownloader.GetMainOBBPath() != null && m_ObbDownloader.GetIsFinish())
                            {
                                m_ProcressText.text = "Extracting files...";
                                yield return new WaitForSeconds(1f);
                                if (onloadFinish != null)
                                {
                                    onloadFinish();
                                }
                                yield break;
                            }
                        }

                        // Any of these four Wi-Fi or cellular pause states triggers a resume
                        // request on every 0.2-second poll while the state lasts.
                        if (curState == OBBDownloadState.STATE_PAUSED_NEED_WIFI ||
                            curState == OBBDownloadState.STATE_PAUSED_WIFI_DISABLED ||
                            curState == OBBDownloadState.STATE_PAUSED_WIFI_DISABLED_NEED_CELLULAR_PERMISSION ||
                            curState == OBBDownloadState.STATE_PAUSED_NEED_CELLULAR_PERMISSION)
                        {
                            ResumeDownLoad();
                        }
                    }
                }
                else
                {
                    yield return new WaitForSeconds(1f);
                    if (onloadFinish != null)
                    {
                        onloadFinish();
                    }
                }
            }
            else
            {
                m_ProcressText.text = "Connecting server failed...";
            }

        }

        private void ResumeDownLoad()
        {
            if (m_ObbDownloader != null)
            {
                m_ObbDownloader.OnResumeDownload(true);
            }
        }
        /// <summary>
        /// Scales by 1000 per step, not 1024, and rounds to a whole number; 2,340,000 becomes 2.34
        /// after two divisions and prints as "2MB". Mathf.Round sends halves to the even neighbour,
        /// so 2.5 prints as 2.
        /// </summary>
        private string HumanReadableFilesize(float size)
        {
            String[] units = new String[] { "B", "KB", "MB", "GB", "TB", "PB" };
            float mod = 1000.0f;
            int i = 0;
            while (size >= mod)
            {
                size /= mod;
                i++;
            }
            return Mathf.Round(size) + units[i];
        }


        //若允许安装OBB文件并申请权限成功，则进入游戏
        private void AndriodInit()
        {
            // Shown first so the indicator stays visible through the permission and download
            // steps.
            _loadingIndicatorGp.SetActive(true);

            InitPermissionFlagMapping();

            if (string.IsNullOrEmpty(publicKey))
            {
                publicKey = GOOGLE_PUBLIC_KEY;
            }

            // Startup is chained as the completion callback, so the next scene loads only after
            // the OBB step has finished.
            StartCoroutine(DownLoadObb(() =>
            {
                StartCoroutine(Startup());
            }));

        }

        #endregion

        private void Update()
        {
            // Unity reports the Android back button as Escape, so pressing back on this screen
            // quits the app.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                Application.Quit();
            }
        }
    }
}
