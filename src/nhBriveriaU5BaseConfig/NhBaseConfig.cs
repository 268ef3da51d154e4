/*
 * Helpers for a WPF settings application and for the channel it uses to drive a separate launcher
 * window. NhBaseConfig handles single-instance activation, a per-user log folder and localization.
 * For localization it turns a language from the registry or the current culture into a locale tag,
 * then a XAML path, then a pack URI whose dictionary is merged into the application resources.
 * NhLauncher finds the launcher window by class name, caches its handle, and sends each command as
 * WM_COPYDATA with the ENhLauncherCommand code in dwData. The payload sits in unmanaged memory
 * that is freed after the synchronous send returns.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Threading;
using System.Reflection;
using System.Windows.Input;
using System.Security.Principal;
using System.Diagnostics;
using System.IO;
using IxleRen;


namespace NhBaseConfig
{
    /// <summary>
    /// Contains helper functions to launch, hide and handle 
    /// </summary>
    public static class NhBaseConfig
    {
        /// <summary>
        /// Hands control to a copy that is already running: the first process with the same name
        /// that owns a main window is restored, and this application shuts down. The current
        /// process is in the list too, so this relies on being called before this process has a
        /// main window of its own.
        /// </summary>
        public static void CheckSingleInstance()
        {
            // GetProcessesByName matches on process name only, so it returns every running copy of
            // this executable, this one included.
            Process[] processes = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);

            //Filter by main window because GetProcessesByName can contain several processes
            foreach (var process in processes.Where(p => p.MainWindowHandle != IntPtr.Zero))
            {
                // SW_SHOWNORMAL (1) restores the other instance's window if it is minimized or
                // maximized. Shutdown then needs Application.Current, so the WPF Application
                // object must already exist.
                Win32API.ShowWindow(process.MainWindowHandle, Win32API.SW_SHOWNORMAL);
                Application.Current.Shutdown();
                // Returning after the first match means at most one other window is restored.
                return;
            }
        }

        /// <summary>
        /// With LocalApplicationData at C:\Users\x\AppData\Local the result is
        /// C:\Users\x\AppData\Local\nhBriveriaU51.0.3, with the version appended directly and no
        /// separator. ComExceptionLoger writes into this folder.
        /// </summary>
        public static string GetUserFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                @"\nhBriveriaU5" + ProductAssembliesInfos.g_sAssemblyVersion;
        }

        /// <summary>
        /// The static initializer creates this named mutex, owned by the calling thread, the first
        /// time NhBaseConfig is touched. Its name includes the executing assembly's full name,
        /// version included, so differing builds get different mutexes. The static field keeps it
        /// referenced for the life of the process.
        /// </summary>
        private static Mutex singleInstanceMutex = new Mutex(true, "Single" + Assembly.GetExecutingAssembly().FullName);

        /// <summary>
        /// Util
        /// </summary>
        public static void ComExceptionLoger(string exp)
        {
            try
            {
                string userFolder = GetUserFolder();
                // CreateDirectory does nothing if the folder already exists, so it can run before
                // every write.
                Directory.CreateDirectory(userFolder);
                // AppendAllText creates the log file on first use and otherwise adds to its end.
                File.AppendAllText(Path.Combine(userFolder, "ComException.log"), exp + Environment.NewLine);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Load specified localized resources.
        /// </summary>
        /// <param name="assemblyName">Name of the assembly</param>
        /// <param name="xamlResourceFile">Specific resource file</param>
        public static void LoadResources(string assemblyName, string xamlResourceFile)
        {
            // The dictionary is merged only if its Source loads, so a failed load leaves the
            // application resources unchanged.
            ResourceDictionary resourceDictionary = new ResourceDictionary();
            
            //Set the URI
            string pathPack = @"pack://application:,,,/" + assemblyName + ";component/" + xamlResourceFile;
            Uri uriSource = new Uri(pathPack);

            try
            {
                // Setting Source loads and parses the XAML. If the resource is missing or invalid,
                // the exception is swallowed and the previously loaded strings stay in effect.
                resourceDictionary.Source = uriSource;
                // Each successful call appends another dictionary without removing earlier ones.
                // WPF searches merged dictionaries from last to first, so the newest language's
                // keys win.
                Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads the localization dictionary for eLang from the entry assembly, so the XAML files
        /// must be compiled into the executable's assembly rather than into this library.
        /// </summary>
        public static void SetLanguageResourceDictionary(ELanguage eLang)
        {
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            // Parsing FullName keeps only the simple Name, which is the form the assembly segment
            // of the pack URI needs.
            AssemblyName asmName = new AssemblyName(entryAssembly.FullName);

            string locXaml = GetLocXAML(eLang);
            LoadResources(asmName.Name, locXaml);
        }

        /// <summary>
        /// Maps a language code to its locale tag. kLang_en, kLang_Num and any integer cast to
        /// ELanguage that is not listed fall to the en-US default.
        /// </summary>
        private static string GetLanguageStringComponent (ELanguage eLang)
        {
            string str_lang = "en-US";

            switch (eLang)
            {
                case ELanguage.kLang_fr:
                {
                    str_lang = "fr-FR";
                    break;
                }
                case ELanguage.kLang_de:
                {
                    str_lang = "de-DE";
                    break;
                }
                case ELanguage.kLang_zhS:
                {
                    str_lang = "zh-CN";
                    break;
                }
                case ELanguage.kLang_zhT:
                {
                    str_lang = "zh-TW";
                    break;
                }
                case ELanguage.kLang_it:
                {
                    str_lang = "it-IT";
                    break;
                }
                case ELanguage.kLang_ja:
                {
                    str_lang = "ja-JP";
                    break;
                }
                case ELanguage.kLang_ko:
                {
                    str_lang = "ko-KR";
                    break;
                }
                case ELanguage.kLang_ru:
                {
                    str_lang = "ru-RU";
                    break;
                }
                case ELanguage.kLang_da:
                {
                    str_lang = "da-DK";
                    break;
                }
                case ELanguage.kLang_nl:
                {
                    str_lang = "nl-NL";
                    break;
                }
                case ELanguage.kLang_hu:
                {
                    str_lang = "hu-HU";
                    break;
                }
                case ELanguage.kLang_pl:
                {
                    str_lang = "pl-PL";
                    break;
                }
                case ELanguage.kLang_pt:
                {
                    str_lang = "pt-PT";
                    break;
                }
                case ELanguage.kLang_ro:
                {
                    str_lang = "ro-RO";
                    break;
                }
                case ELanguage.kLang_sl:
                {
                    str_lang = "sl-SL";
                    break;
                }
                case ELanguage.kLang_es:
                {
                    str_lang = "es-ES";
                    break;
                }
                case ELanguage.kLang_sv:
                {
                    str_lang = "sv-SE";
                    break;
                }
                case ELanguage.kLang_tr:
                {
                    str_lang = "tr-TR";
                    break;
                }
                case ELanguage.kLang_uk:
                {
                    str_lang = "uk-UA";
                    break;
                }
                default:
                {
                    break;
                }
            }

            return str_lang;
        }

        /// <summary>
        /// Builds the relative resource path for eLang. kLang_de gives
        /// Localization\Localization.de-DE.xaml, and an unmapped language gives
        /// Localization\Localization.en-US.xaml.
        /// </summary>
        private static string GetLocXAML(ELanguage eLang)
        {
            //Localization/Localization.en-US.xaml
            string file_format = "Localization\\{0}.{1}.xaml";

            string str_lang = GetLanguageStringComponent(eLang);

            // The folder name and the file prefix are both Localization, so that one literal fills
            // {0} while the locale tag fills {1}.
            string str_loc_xaml = String.Format(file_format, "Localization", str_lang);

            return str_loc_xaml;
        }
    }

    /// <summary>
    /// Enhancer identifiers that DisplayEnhancer sends to the launcher as a 4-byte unsigned value.
    /// Members count up from 0 in the order listed.
    /// </summary>
    public enum EEnhancer
    {
        kEnh_FullRange = 0,
        kEnh_LowRange,
        kEnh_MidRange,
        kEnh_HighRange,
        kEnh_Pathfinder,
        kEnh_Sentinel,
        kEnh_Gun,
        kEnh_Bomb,
        kEnh_Voice,
        kEnh_AllThreats,
        /// <summary>
        /// Sentinel equal to the number of enhancers before it (10), not an enhancer itself.
        /// </summary>
        kEnh_NumEnhancers
    };

    /*
     * We need to export the config too so keep those value here
     */
    public enum ELanguage
    {
        /// <summary>
        /// Codes step by 100 from 1000. GetCurrentLanguage casts the integer stored in the registry
        /// straight to this enum, so these numbers are the stored form and renumbering would change
        /// what saved settings mean.
        /// </summary>
        kLang_en = 1000,      //default
        kLang_fr = 1100,
        kLang_de = 1200,
        kLang_zhS = 1300,
        kLang_zhT = 1400,
        kLang_it = 1500,
        kLang_ja = 1600,
        kLang_ko = 1700,
        kLang_ru = 1800,
        kLang_da = 1900,
        kLang_nl = 2000,
        kLang_hu = 2100,
        kLang_pl = 2200,
        kLang_pt = 2300,
        kLang_ro = 2400,
        kLang_sl = 2500,
        kLang_es = 2600,
        kLang_sv = 2700,
        kLang_tr = 2800,
        kLang_uk = 2900,
        /// <summary>
        /// Equals 20, the count of languages listed, and lies outside the 1000 to 2900 code range.
        /// </summary>
        kLang_Num = 20
    };

    /// <summary>
    /// Command codes placed in COPYDATASTRUCT.dwData. Sender and receiver switch on the same
    /// integers, so each explicit value is part of the message protocol. HandleNhLauncherCommand
    /// acts only on kNhL_UpdateLocalization.
    /// </summary>
    public enum ENhLauncherCommand
    {
        kNhL_ResetWindowTitle = 0,
        kNhL_Load = 1,
        kNhL_UpdateLocalization = 2,
        kNhL_DisplayEnhancer = 3,
        kNhL_DisplayAudioEnhancerState = 4,
        kNhL_SetSMState = 5,
        kNhL_SetSMProcessingState = 6,
        kNhL_SetGame = 7,
        kNhL_SetSMOpacity = 8,
        kNhL_SetSMPosition = 9,
        kNhL_SetSMSize = 10,
        kNhL_SetSMNextEnhancer = 11,
        kNhL_SetSMToggleAudioEnhancerState = 12,
        kNhL_StartCaptureKey = 13,
        kNhL_StopCaptureKey = 14,
        kNhL_SetSMHideKey = 15,
        kNhL_SetSMMoveKey = 16,
        kNhL_SetSMOpacityPlusKey = 17,
        kNhL_SetSMOpacityMinusKey = 18,
        kNhL_SetSMSizePlusKey = 19,
        kNhL_SetSMSizeMinusKey = 20,
        kNhL_SetSMSwitchOverlayPosKey = 21,
        kNhL_SetSMAdjustOverlaySizeKey = 22,
        kNhL_SetSMSwitchEnhancerKey = 23,
        kNhL_SetSMActivateAudiodFilteringKey = 24,
        kNhL_SetBarModel = 25,
        kNhL_SetBarOpacity = 26,
        kNhL_SetBarColor = 27,
        kNhL_OpenSMConfig = 28,
        kNhL_JackPlugged = 29,
        kNhL_JackUnplugged = 30
    };

    /// <summary>
    /// Sender side of the launcher protocol: each public method packs one command and its payload
    /// into a COPYDATASTRUCT and passes it to SendCopyData. cbData is the payload's byte count, 4
    /// for each int, uint or float.
    /// </summary>
    public class NhLauncher
    {
        /// <summary>
        /// Cached launcher handle shared by every send. The window is looked up only while this is
        /// IntPtr.Zero, so once found, the same handle is reused for all later messages.
        /// </summary>
        private static IntPtr currentWnd = IntPtr.Zero;

        /// <summary>
        /// Walks all top-level windows through EvalWindow, which stores the first window with a
        /// matching class in currentWnd. If none matches, currentWnd stays IntPtr.Zero.
        /// </summary>
        private static void FindNhLauncher()
        {
            Win32API.EnumWindowsProc evalWn = new Win32API.EnumWindowsProc(EvalWindow);
            Win32API.EnumWindows(evalWn, IntPtr.Zero);
        }

        private static bool EvalWindow(IntPtr hWnd, IntPtr lParam)
        {
            // With the IxleRen product constant this is NHUILAUNCHERnhBriveriaU5. The ==
            // comparison is ordinal, so case and every character must match.
            string sClass = "NHUILAUNCHER" + ProductAssembliesInfos.g_sAssemblyProduct;

            string sWndClass = Win32API.GetWindowClass(hWnd);

            if(sWndClass == sClass)
            {
                currentWnd = hWnd;
                // Returning false tells EnumWindows to stop, so enumeration ends at the first
                // match; returning true moves on to the next window.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the enhancer index as a 4-byte unsigned integer; kEnh_Voice, for example, travels
        /// as 8.
        /// </summary>
        public static void DisplayEnhancer(EEnhancer eEnhancer)
        {
            // This method owns the unmanaged payload. It is freed only after SendCopyData returns,
            // because SendMessage waits until the receiver has handled the message.
            IntPtr ptrParam = Win32API.IntPtrAlloc((uint)eEnhancer);
            Win32API.COPYDATASTRUCT copydata;
            copydata.dwData = (uint)ENhLauncherCommand.kNhL_DisplayEnhancer;
            copydata.lpData = ptrParam;
            copydata.cbData = 4;

            SendCopyData(copydata);
            Win32API.IntPtrFree(ptrParam);
            ptrParam = IntPtr.Zero;
        }

        public static void DisplayAudioEnhancerState(bool bState)
        {
            // true becomes 1 and false becomes 0, sent as a 4-byte unsigned value.
            uint uiState = (uint)(bState ? 1 : 0);

            IntPtr ptrParam = Win32API.IntPtrAlloc(uiState);
            Win32API.COPYDATASTRUCT copydata;
            copydata.dwData = (uint)ENhLauncherCommand.kNhL_DisplayAudioEnhancerState;
            copydata.lpData = ptrParam;
            copydata.cbData = 4;

            SendCopyData(copydata);
            Win32API.IntPtrFree(ptrParam);
            ptrParam = IntPtr.Zero;
        }

        /// <summary>
        /// Opacity is narrowed from double to a 4-byte float, so precision beyond float is lost
        /// before sending.
        /// </summary>
        public static void SetOpacity(double opacity)
        {
            IntPtr ptrParam = Win32API.IntPtrAlloc((float)opacity);
            Win32API.COPYDATASTRUCT copydata;
            copydata.dwData = (uint)ENhLauncherCommand.kNhL_SetSMOpacity;
            copydata.lpData = ptrParam;
            copydata.cbData = 4;

            SendCopyData(copydata);
            Win32API.IntPtrFree(ptrParam);
            ptrParam = IntPtr.Zero;
        }

        /// <summary>
        /// Sends X then Y as two consecutive 4-byte floats, 8 bytes in all. The point (120.5, 40)
        /// is written as 120.5f followed by 40f.
        /// </summary>
        public static void SetPosition(Point position)
        {
            float x = (float)position.X;
            float y = (float)position.Y;

            float[] positionFloat = { x, y };

            // Marshal.Copy writes the array in order, so the receiver finds X at offset 0 and Y at
            // offset 4.
            IntPtr ptrParam = Marshal.AllocHGlobal(2 * Marshal.SizeOf(typeof(float)));
            Marshal.Copy(positionFloat, 0, ptrParam, positionFloat.Length);
            Win32API.COPYDATASTRUCT copydata;
            copydata.dwData = (uint)ENhLauncherCommand.kNhL_SetSMPosition;
            copydata.lpData = ptrParam;
            copydata.cbData = 8;

            SendCopyData(copydata);
            Win32API.IntPtrFree(ptrParam);
            ptrParam = IntPtr.Zero;
        }

        /// <summary>
        /// The size is already a float, so it is sent unchanged in 4 bytes.
        /// </summary>
        public static void SetSize(float size)
        {
            IntPtr ptrParam = Win32API.IntPtrAlloc(size);
            Win32API.COPYDATASTRUCT copydata;
            copydata.dwData = (uint)ENhLauncherCommand.kNhL_SetSMSize;
            copydata.lpData = ptrParam;
            copydata.cbData = 4;

            SendCopyData(copydata);
            Win32API.IntPtrFree(ptrParam);
            ptrParam = IntPtr.Zero;
        }

        /// <summary>
        /// Commands without arguments send a null lpData and cbData 0, so only the code in dwData
        /// carries meaning.
        /// </summary>
        public static void StartCaptureKey()
        {
            Win32API.COPYDATASTRUCT copydata;
            copydata.dwData = (uint)ENhLauncherCommand.kNhL_StartCaptureKey;
            copydata.lpData = IntPtr.Zero;
            copydata.cbData = 0;
            SendCopyData(copydata);
        }

        public static void StopCaptureKey()
        {
            Win32API.COPYDATASTRUCT copydata;
            copydata.dwData = (uint)ENhLauncherCommand.kNhL_StopCaptureKey;
            copydata.lpData = IntPtr.Zero;
            copydata.cbData = 0;
            SendCopyData(copydata);
        }

        /// <summary>
        /// Sends a key combination as an array of 4-byte ints, one per key, so a three-key
        /// combination sends 12 bytes. A null array throws at Key.Length before anything is
        /// allocated.
        /// </summary>
        public static void SetHideKey(int[] Key)
        {
            IntPtr ptrParam = Marshal.AllocHGlobal(Key.Length * Marshal.SizeOf(typeof(int)));
            Marshal.Copy(Key, 0, ptrParam, Key.Length);
            Win32API.COPYDATASTRUCT copydata;
            copydata.dwData = (uint)ENhLauncherCommand.kNhL_SetSMHideKey;
            copydata.lpData = ptrParam;
            copydata.cbData = 4 * Key.Length;
            SendCopyData(copydata);
            Win32API.IntPtrFree(ptrParam);
            ptrParam = IntPtr.Zero;
        }

        /// <summary>
        /// Same packing as SetHideKey. The receiver tells the hotkeys apart only by the dwData
        /// code, here kNhL_SetSMMoveKey.
        /// </summary>
        public static void SetMoveKey(int[] Key)
        {
            IntPtr ptrParam = Marshal.AllocHGlobal(Key.Length * Marshal.SizeOf(typeof(int)));
            Marshal.Copy(Key, 0, ptrParam, Key.Length);
            Win32API.COPYDATASTRUCT copydata;
            copydata.dwData = (uint)ENhLauncherCommand.kNhL_SetSMMoveKey;
            copydata.lpData = ptrParam;
            copydata.cbData = 4 * Key.Length;
            SendCopyData(copydata);
            Win32API.IntPtrFree(ptrParam);
            ptrParam = IntPtr.Zero;
        }

        /// <summary>
        /// Same int-array layout, sent under the opacity-increase command code.
        /// </summary>
        public static void SetOpacityPlusKey(int[] Key)
        {
            IntPtr ptrParam = Marshal.AllocHGlobal(Key.Length * Marshal.SizeOf(typeof(int)));
            Marshal.Copy(Key, 0, ptrParam, Key.Length);
            Win32API.COPYDATASTRUCT copydata;
            copydata.dwData = (uint)ENhLauncherCommand.kNhL_SetSMOpacityPlusKey;
            copydata.lpData = ptrParam;
            copydata.cbData = 4 * Key.Length;
            SendCopyData(copydata);
            Win32API.IntPtrFree(ptrParam);
            ptrParam = IntPtr.Zero;
        }

        /// <summary>
        /// Same int-array layout, sent under kNhL_SetSMOpacityMinusKey. cbData grows by 4 for each
        /// key in the array.
        /// </summary>
        public static void SetOpacityMinusKey(int[] Key)
        {
            IntPtr ptrParam = Marshal.AllocHGlobal(Key.Length * Marshal.SizeOf(typeof(int)));
            Marshal.Copy(Key, 0, ptrParam, Key.Length);
            Win32API.COPYDATASTRUCT copydata;
            copydata.dwData = (uint)ENhLauncherCommand.kNhL_SetSMOpacityMinusKey;
            copydata.lpData = ptrParam;
            copydata.cbData = 4 * Key.Length;
            SendCopyData(copydata);
            Win32API.IntPtrFree(ptrParam);
            ptrParam = IntPtr.Zero;
        }

        /// <summary>
        /// Same int-array layout, sent under the size-increase command code.
        /// </summary>
        public static void SetSizePlusKey(int[] Key)
        {
            IntPtr ptrParam = Marshal.AllocHGlobal(Key.Length * Marshal.SizeOf(typeof(int)));
            Marshal.Copy(Key, 0, ptrParam, Key.Length);
            Win32API.COPYDATASTRUCT copydata;
            copydata.dwData = (uint)ENhLauncherCommand.kNhL_SetSMSizePlusKey;
            copydata.lpData = ptrParam;
            copydata.cbData = 4 * Key.Length;
            SendCopyData(copydata);
            Win32API.IntPtrFree(ptrParam);
            ptrParam = IntPtr.Zero;
        }

        /// <summary>
        /// Same int-array layout, sent under kNhL_SetSMSizeMinusKey.
        /// </summary>
        public static void SetSizeMinusKey(int[] Key)
        {
            IntPtr ptrParam = Marshal.AllocHGlobal(Key.Length * Marshal.SizeOf(typeof(int)));
            Marshal.Copy(Key, 0, ptrParam, Key.Length);
            Win32API.COPYDATASTRUCT copydata;
            copydata.dwData = (uint)ENhLauncherCommand.kNhL_SetSMSizeMinusKey;
            copydata.lpData = ptrParam;
            copydata.cbData = 4 * Key.Length;
            SendCopyData(copydata);
            Win32API.IntPtrFree(ptrParam);
            ptrParam = IntPtr.Zero;
        }

        /// <summary>
        /// Same int-array layout, sent under the overlay-position command code.
        /// </summary>
        public static void SetSwitchOverlayPosKey(int[] Key)
        {
            IntPtr ptrParam = Marshal.AllocHGlobal(Key.Length * Marshal.SizeOf(typeof(int)));
            Marshal.Copy(Key, 0, ptrParam, Key.Length);
            Win32API.COPYDATASTRUCT copydata;
            copydata.dwData = (uint)ENhLauncherCommand.kNhL_SetSMSwitchOverlayPosKey;
            copydata.lpData = ptrParam;
            copydata.cbData = 4 * Key.Length;
            SendCopyData(copydata);
            Win32API.IntPtrFree(ptrParam);
            ptrParam = IntPtr.Zero;
        }

        /// <summary>
        /// Same int-array layout, sent under kNhL_SetSMAdjustOverlaySizeKey.
        /// </summary>
        public static void SetAdjustOverlaySizeKey(int[] Key)
        {
            IntPtr ptrParam = Marshal.AllocHGlobal(Key.Length * Marshal.SizeOf(typeof(int)));
            Marshal.Copy(Key, 0, ptrParam, Key.Length);
            Win32API.COPYDATASTRUCT copydata;
            copydata.dwData = (uint)ENhLauncherCommand.kNhL_SetSMAdjustOverlaySizeKey;
            copydata.lpData = ptrParam;
            copydata.cbData = 4 * Key.Length;
            SendCopyData(copydata);
            Win32API.IntPtrFree(ptrParam);
            ptrParam = IntPtr.Zero;
        }

        /// <summary>
        /// Same int-array layout, sent under the enhancer-switch command code.
        /// </summary>
        public static void SetSwitchEnhancerKey(int[] Key)
        {
            IntPtr ptrParam = Marshal.AllocHGlobal(Key.Length * Marshal.SizeOf(typeof(int)));
            Marshal.Copy(Key, 0, ptrParam, Key.Length);
            Win32API.COPYDATASTRUCT copydata;
            copydata.dwData = (uint)ENhLauncherCommand.kNhL_SetSMSwitchEnhancerKey;
            copydata.lpData = ptrParam;
            copydata.cbData = 4 * Key.Length;
            SendCopyData(copydata);
            Win32API.IntPtrFree(ptrParam);
            ptrParam = IntPtr.Zero;
        }

        /// <summary>
        /// Same int-array layout, sent under kNhL_SetSMActivateAudiodFilteringKey.
        /// </summary>
        public static void SetActivateAudiodFilteringKey(int[] Key)
        {
            IntPtr ptrParam = Marshal.AllocHGlobal(Key.Length * Marshal.SizeOf(typeof(int)));
            Marshal.Copy(Key, 0, ptrParam, Key.Length);
            Win32API.COPYDATASTRUCT copydata;
            copydata.dwData = (uint)ENhLauncherCommand.kNhL_SetSMActivateAudiodFilteringKey;
            copydata.lpData = ptrParam;
            copydata.cbData = 4 * Key.Length;
            SendCopyData(copydata);
            Win32API.IntPtrFree(ptrParam);
            ptrParam = IntPtr.Zero;
        }

        /// <summary>
        /// The model number is forwarded as-is in 4 bytes, with no range applied here.
        /// </summary>
        public static void SetBarModel(uint Model)
        {
            IntPtr ptrParam = Win32API.IntPtrAlloc(Model);
            Win32API.COPYDATASTRUCT copydata;
            copydata.dwData = (uint)ENhLauncherCommand.kNhL_SetBarModel;
            copydata.lpData = ptrParam;
            copydata.cbData = 4;
            SendCopyData(copydata);
            Win32API.IntPtrFree(ptrParam);
            ptrParam = IntPtr.Zero;
        }

        /// <summary>
        /// Same double-to-float narrowing as SetOpacity, but sent under kNhL_SetBarOpacity.
        /// </summary>
        public static void SetBarOpacity(double opacity)
        {
            IntPtr ptrParam = Win32API.IntPtrAlloc((float)opacity);
            Win32API.COPYDATASTRUCT copydata;
            copydata.dwData = (uint)ENhLauncherCommand.kNhL_SetBarOpacity;
            copydata.lpData = ptrParam;
            copydata.cbData = 4;
            SendCopyData(copydata);
            Win32API.IntPtrFree(ptrParam);
            ptrParam = IntPtr.Zero;
        }

        /// <summary>
        /// Sends as many ints as RGBColor holds, 4 bytes each. The three-value array {255, 128, 0}
        /// yields 12 bytes.
        /// </summary>
        public static void SetBarColor(int[] RGBColor)
        {
            IntPtr ptrParam = Marshal.AllocHGlobal(RGBColor.Length * Marshal.SizeOf(typeof(int)));
            Marshal.Copy(RGBColor, 0, ptrParam, RGBColor.Length);
            Win32API.COPYDATASTRUCT copydata;
            copydata.dwData = (uint)ENhLauncherCommand.kNhL_SetBarColor;
            copydata.lpData = ptrParam;
            copydata.cbData = 4 * RGBColor.Length;
            SendCopyData(copydata);
            Win32API.IntPtrFree(ptrParam);
            ptrParam = IntPtr.Zero;
        }

        /// <summary>
        /// Tells the launcher that this application has loaded. It carries no payload.
        /// </summary>
        public static void SendLoaded()
        {
            Win32API.COPYDATASTRUCT copydata;
            copydata.dwData = (uint)ENhLauncherCommand.kNhL_Load;
            copydata.lpData = IntPtr.Zero;
            copydata.cbData = 0;
            SendCopyData(copydata);
        }

        /// <summary>
        /// Asks the launcher to open its configuration, using only the command code and no payload.
        /// </summary>
        public static void OpenSonicMapperConfig()
        {
            Win32API.COPYDATASTRUCT copydata;
            copydata.dwData = (uint)ENhLauncherCommand.kNhL_OpenSMConfig;
            copydata.lpData = IntPtr.Zero;
            copydata.cbData = 0;
            SendCopyData(copydata);
        }

        /// <summary>
        /// Picks the UI language. It first reads the lang value from the per-user registry key for
        /// this product and version, then tries the current culture's exact name, and otherwise
        /// returns kLang_en.
        /// </summary>
        public static ELanguage GetCurrentLanguage()
        {
            ELanguage eLang = ELanguage.kLang_en;

            try
            {
                // With the IxleRen constants the path is SOFTWARE\<vendor>\nhBriveriaU5\1.0.3
                // under HKEY_CURRENT_USER. A missing key returns null and falls through to the
                // culture check.
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\BravoRo.Inc\" + ProductAssembliesInfos.g_sAssemblyProduct + @"\" + ProductAssembliesInfos.g_sAssemblyVersion);

                // ValueCount > 0 only shows that the key holds some value. If lang itself is
                // absent, GetValue returns null, the cast throws, and the catch sends control to
                // the culture fallback.
                if(key != null && key.ValueCount > 0)
                {
                    // The (int) unbox needs a DWORD value, so a string value throws and is caught
                    // the same way. Any integer is accepted: 1100 becomes kLang_fr, while an
                    // unlisted number becomes an undefined ELanguage that later maps to en-US.
                    eLang = (ELanguage)(int)key.GetValue("lang");
                    return eLang;
                }
            }
            catch
            {
            }

            //Get language from current culture
            string sCurrent = System.Globalization.CultureInfo.CurrentCulture.Name;

            // Matching uses the full culture name, so fr-FR selects French but fr-CA falls to the
            // default and stays English.
            switch(sCurrent)     //Name of the geoID, for example fr-FR
            {
                case "fr-FR":
                {
                    eLang = ELanguage.kLang_fr;
                    break;
                }
                case "de-DE":
                {
                    eLang = ELanguage.kLang_de;
                    break;
                }
                case "zh-CN":
                {
                    eLang = ELanguage.kLang_zhS;
                    break;
                }
                case "zh-TW":
                {
                    eLang = ELanguage.kLang_zhT;
                    break;
                }
                case "it-IT":
                {
                    eLang = ELanguage.kLang_it;
                    break;
                }
                case "ja-JP":
                {
                    eLang = ELanguage.kLang_ja;
                    break;
                }
                case "ko-KR":
                {
                    eLang = ELanguage.kLang_ko;
                    break;
                }
                case "ru-RU":
                {
                    eLang = ELanguage.kLang_ru;
                    break;
                }
                case "da-DK":
                {
                    eLang = ELanguage.kLang_da;
                    break;
                }
                case "nl-NL":
                {
                    eLang = ELanguage.kLang_nl;
                    break;
                }
                case "hu-HU":
                {
                    eLang = ELanguage.kLang_hu;
                    break;
                }
                case "pl-PL":
                {
                    eLang = ELanguage.kLang_pl;
                    break;
                }
                case "pt-PT":
                {
                    eLang = ELanguage.kLang_pt;
                    break;
                }
                case "ro-RO":
                {
                    eLang = ELanguage.kLang_ro;
                    break;
                }
                case "sl-SI":
                {
                    eLang = ELanguage.kLang_sl;
                    break;
                }
                case "es-ES":
                {
                    eLang = ELanguage.kLang_es;
                    break;
                }
                case "sv-SE":
                {
                    eLang = ELanguage.kLang_sv;
                    break;
                }
                case "tr-TR":
                {
                    eLang = ELanguage.kLang_tr;
                    break;
                }
                case "uk-UA":
                {
                    eLang = ELanguage.kLang_uk;
                    break;
                }
                default:
                {
                    break;
                }
            }

            return eLang;
        }

        /// <summary>
        /// Sends one WM_COPYDATA message synchronously to the cached launcher window, looking the
        /// window up first if no handle is cached yet.
        /// </summary>
        private static void SendCopyData(Win32API.COPYDATASTRUCT cds)
        {
            if (currentWnd == IntPtr.Zero)
            {
                FindNhLauncher();
            }
            // The COPYDATASTRUCT itself is copied into unmanaged memory and its address passed as
            // lParam. Its lpData still points at the caller's payload block, which must stay
            // allocated until this method returns.
            IntPtr ptrParam = Win32API.IntPtrAlloc(cds);
            Marshal.StructureToPtr(cds, ptrParam, false);
            // SendMessage blocks until the target window has processed the message, which is why
            // both this block and the caller's payload can be freed right afterwards.
            Win32API.SendMessage(currentWnd, Win32API.WM_COPYDATA, IntPtr.Zero, ptrParam);
            Win32API.IntPtrFree(ptrParam);
            ptrParam = IntPtr.Zero;
        }

        /// <summary>
        /// Queued counterpart of SendCopyData built on PostMessage, which returns as soon as the
        /// message is queued rather than after it is processed.
        /// </summary>
        private static void PostCopyData(Win32API.COPYDATASTRUCT cds)
        {
            if(currentWnd == IntPtr.Zero)
            {
                FindNhLauncher();
            }
            IntPtr ptrParam = Win32API.IntPtrAlloc(cds);
            Marshal.StructureToPtr(cds, ptrParam, false);
            Win32API.PostMessage(currentWnd, Win32API.WM_COPYDATA, IntPtr.Zero, ptrParam);
            Win32API.IntPtrFree(ptrParam);
            ptrParam = IntPtr.Zero;
        }

        /// <summary>
        /// Receiver side: dispatches an incoming WM_COPYDATA by its dwData code. Only
        /// kNhL_UpdateLocalization does work, re-reading the language and merging its dictionary;
        /// every other code is ignored.
        /// </summary>
        public static void HandleNhLauncherCommand(Win32API.COPYDATASTRUCT cds)
        {
            switch ((ENhLauncherCommand)cds.dwData)
            {
                case ENhLauncherCommand.kNhL_UpdateLocalization:
                {
                    NhBaseConfig.SetLanguageResourceDictionary(GetCurrentLanguage());
                    break;
                }
                default:
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Sends 1 to enable and 0 to disable, as a 4-byte unsigned value under kNhL_SetSMState.
        /// </summary>
        public static void SetSonicMapperState(bool isEnabled)
        {
            int iState = isEnabled ? 1 : 0;
            IntPtr ptrParam = Win32API.IntPtrAlloc((uint)iState);
            Win32API.COPYDATASTRUCT copydata;
            copydata.dwData = (uint)ENhLauncherCommand.kNhL_SetSMState;
            copydata.lpData = ptrParam;
            copydata.cbData = 4;

            SendCopyData(copydata);
            Win32API.IntPtrFree(ptrParam);
            ptrParam = IntPtr.Zero;
        }
    }


    /// <summary>
    /// P/Invoke declarations into user32.dll, plus helpers that copy managed values into unmanaged
    /// memory and free that memory again.
    /// </summary>
    public class Win32API
    {
        /// <summary>
        /// Decimal forms of Win32 message codes: WM_COMMAND 273 is 0x0111, WM_PAINT 15 is 0x000F,
        /// and the LB_ list-box codes 384 to 395 are 0x0180 to 0x018B.
        /// </summary>
        public const int LBN_SELCHANGE = 1;
        public const int WM_COMMAND = 273;
        public const int WM_PAINT = 15;
        public const int LB_GETCURSEL = 392;
        public const int LB_GETTEXTLEN = 394;
        public const int LB_ADDSTRING = 384;
        public const int LB_GETTEXT = 393;
        public const int LB_DELETESTRING = 386;
        public const int LB_GETCOUNT = 395;

        /// <summary>
        /// WM_COPYDATA is 0x004A. The system copies the bytes that lpData points to into the
        /// receiving process, which is what lets the payload cross process boundaries.
        /// </summary>
        public const int WM_COPYDATA = 74;

        public const int SW_MAXIMIZE = 3;
        /// <summary>
        /// ShowWindow command values: SW_SHOWNORMAL (1) activates and restores a window, and
        /// SW_MAXIMIZE (3) maximizes it.
        /// </summary>
        public const int SW_SHOWNORMAL = 1;
        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int cmdShow);

        /// <summary>
        /// These overloads differ only in how lParam is marshalled: a raw pointer, a buffer the
        /// callee fills, a Unicode string, or a COPYDATASTRUCT passed by reference. SendCopyData
        /// uses the raw-pointer form.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int SendMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int SendMessage(IntPtr hwnd, int msg, int wParam, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr wParam, string lParam);

        [DllImport("User32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// PostCopyData uses this raw-pointer overload, which returns once the message is queued.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int PostMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("User32.dll")]
        public static extern int PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        [DllImport("user32.dll")]
        public static extern int GetWindowText(int hWnd, StringBuilder title, int size);

        /// <summary>
        /// No CharSet is given, so the ANSI entry point is used, which matches the LPStr
        /// marshalling of the class-name buffer.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetClassName(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStr)] StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll")]
        public static extern int GetWindowModuleFileName(int hWnd, StringBuilder title, int size);

        /// <summary>
        /// Calls ewp once for each top-level window until the callback returns false or the windows
        /// run out.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int EnumWindows(EnumWindowsProc ewp, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern bool IsWindowVisible(int hWnd);

        /// <summary>
        /// Reads a window's class name into a 255-character buffer. GetClassName truncates any
        /// longer name to fit.
        /// </summary>
        public static string GetWindowClass(IntPtr hwnd)
        {
            StringBuilder sbClass = new StringBuilder(255/*kMaxClassName*/);
            Win32API.GetClassName(hwnd, sbClass, 255/*kMaxClassName*/);
            return sbClass.ToString();
        }

        /// <summary>
        /// Allocates an unmanaged block sized by Marshal.SizeOf and copies param into it; the
        /// caller owns the block and must release it with IntPtrFree. A uint or float takes 4
        /// bytes. A COPYDATASTRUCT takes 24 bytes on 64-bit (8 for dwData, 4 for cbData, 4 of
        /// padding, 8 for lpData) and 12 on 32-bit.
        /// </summary>
        public static IntPtr IntPtrAlloc<T>(T param)
        {
            IntPtr retval = Marshal.AllocHGlobal(Marshal.SizeOf(param));
            Marshal.StructureToPtr(param, retval, false);
            return retval;
        }

        /// <summary>
        /// Releases a block from IntPtrAlloc or AllocHGlobal. A zero pointer is refused with an
        /// exception instead of being passed to FreeHGlobal.
        /// </summary>
        public static void IntPtrFree(IntPtr preAllocated)
        {
            if (IntPtr.Zero == preAllocated)
            {
                throw new Exception("Go Home");
            }
            Marshal.FreeHGlobal(preAllocated);
            preAllocated = IntPtr.Zero;
        }

        /// <summary>
        /// The field order follows the Win32 COPYDATASTRUCT: a pointer-sized dwData, the byte count
        /// cbData, then lpData. Sequential layout lets Marshal.StructureToPtr produce the form
        /// user32 expects.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public nuint dwData;
            public int cbData;
            public IntPtr lpData;
        }

        /// <summary>
        /// Managed signature of the EnumWindows callback, which EvalWindow matches.
        /// </summary>
        public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);
    }
}
