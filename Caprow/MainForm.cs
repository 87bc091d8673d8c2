/*
 * Records a screen rectangle with its audio, or audio alone, through the native Capture.dll
 * exports, then converts the temporary AVI with an external ffmpeg.exe into the format of a preset
 * read from preset.xml. The user picks the area in a shared CaptureForm window, whose rectangle
 * lands in four coordinate text boxes that are never placed on the form, then picks a preset and
 * starts. StartCapture calls Initialize and Execute; btnEnd_Click, reached by the stop button or
 * captureEndTimer's tick, calls Complete, chooses the output path and launches ffmpeg. The
 * destination flags, the timestamp suffix, the file paths and the recorded rectangle are fields
 * set at start and read again at stop and in ConvertProcess_Exited, which runs off the UI thread
 * and so reaches the controls only through the Invoke-based helpers and the volatile _stopProgress
 * flag. ChangeEnable moves the controls among the Normal, Capture and Convert states around these
 * steps.
 */
namespace Caprow
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;
    using Microsoft.Win32;

    /// <summary>
    /// キャプ郎のメインフォーム
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// 範囲情報出力フォーマット
        /// </summary>
        private const string SIZEINFO_FORMAT = "幅×高さ：{0}×{1}";

        /// <summary>
        /// キャプチャ範囲広さの最小値
        /// </summary>
        private const int CAPTURE_WIDTH_MINIMUM = 160;

        /// <summary>
        /// キャプチャ範囲高さの最小値
        /// </summary>
        private const int CAPTURE_HEIGHT_MINIMUM = 160;

        /// <summary>
        /// デバイス情報テーブルサムネイルサイズ最大値(幅)
        /// </summary>
        private const int WALKER_THUMBNAIL_WIDTH_MAX = 160;

        /// <summary>
        /// デバイス情報テーブルサムネイルサイズ最大値(高さ)
        /// </summary>
        private const int WALKER_THUMBNAIL_HEIGHT_MAX = 120;

        /// <summary>
        /// WALKMANで認識するためのフォルダ名
        /// </summary>
        private const string WALKER_MP_ROOT_DIR_NAME = "MP_ROOT";

        /// <summary>
        /// WALKMANで認識するためのフォルダ名
        /// </summary>
        private const string WALKER_VIDEO_DIR_NAME = "VIDEO";

        /// <summary>
        /// WALKMANディレクトリが認識できない時のエラーメッセージ
        /// </summary>
        private const string MSG_ERROR_WALKMAN_DIR_CANNOT_DETECT = "WALKMANが認識できませんでした。\nWALKMANをUSB接続し、パソコン上で認識されているかをご確認ください。\nまた、WALKMAN内に、「MP_ROOT」というフォルダーがあるかをご確認ください。\n無い場合には、WALKMAN内に「MP_ROOT」という名前のフォルダーを作成してください。 \n\n（詳しい説明は、取扱説明書[Q&A]をご覧ください）";

        /// <summary>
        /// メッセージ表示時のキャプション
        /// </summary>
        private const string MESSAGE_CAPTION = "キャプ郎";

        /// <summary>
        /// OSその他
        /// </summary>
        private const int OS_OTHERS = 0;

        /// <summary>
        /// OS：Windows Vista
        /// </summary>
        private const int WINDOWS_VISTA = 1;

        /// <summary>
        /// OS：Windows 7以降（Windows 8以降はバージョン6.2以上）
        /// </summary>
        private const int WINDOWS_7 = 2;

        /// <summary>
        /// キャプチャダイアログ
        /// static読み込みにすることで重複起動を防止する
        /// </summary>
        private static CaptureForm _frmCapture = null;

        /// <summary>
        /// キャプ画像の左端
        /// </summary>
        private int _imageLeft;

        /// <summary>
        /// キャプ画像の上端
        /// </summary>
        private int _imageTop;

        /// <summary>
        /// キャプ画像の右端
        /// </summary>
        private int _imageRight;

        /// <summary>
        /// キャプ画像の下端
        /// </summary>
        private int _imageBottom;

        /// <summary>
        /// プリセット情報
        /// </summary>
        private XmlDocument _presetXmlDoc = null;

        /// <summary>
        /// ファイル名の末尾に挿入する文字列
        /// </summary>
        private string _fileSuffix = "";

        /// <summary>
        /// キャプチャファイルのフルパス
        /// </summary>
        private string _captureFilePath = "";

        /// <summary>
        /// 変換ファイルのフルパス
        /// </summary>
        private string _convertFilePath = "";

        /// <summary>
        /// デバイス情報テーブルサムネイルのフルパス
        /// </summary>
        private string _walkerThumbnailFilePath = "";

        /// <summary>
        /// キャプ開始時刻
        /// </summary>
        private DateTime _startTime;

        /// <summary>
        /// iTunesへの転送を実施するかどうか
        /// </summary>
        private bool _isRegistiTunes = false;

        /// <summary>
        /// Walkmanへの転送を実施するかどうか
        /// </summary>
        private bool _isSaveWalker = false;

        /// <summary>
        /// オーディオのみをキャプチャするかどうか
        /// </summary>
        private bool _isAudioCaptureOnly = false;

        /// <summary>
        /// 進捗状況がキャンセルされたかどうかのフラグ
        /// </summary>
        private volatile bool _stopProgress;

        #region DLLImport

        /// <summary>
        /// キャプチャの初期化を行う
        /// </summary>
        [DllImport("Capture.dll")]
        private static extern void Initialize();

        /// <summary>
        /// キャプチャを開始する
        /// </summary>
        /// <param name="outputFilePath">出力ファイルパス(末尾にNULL文字を付与)</param>
        /// <param name="isAudioCaptureOnly">オーディオキャプチャのみか</param>
        /// <param name="videoCompressorFilterName">ビデオ圧縮方式(末尾にNULL文字を付与)</param>
        /// <param name="monitorNum">キャプチャ対象モニター番号(未使用)</param>
        /// <param name="left">キャプチャ範囲左端</param>
        /// <param name="top">キャプチャ範囲上端</param>
        /// <param name="right">キャプチャ範囲右端</param>
        /// <param name="bottom">キャプチャ範囲下端</param>
        /// <param name="frameRate">キャプチャするビデオフレームレート(未使用)</param>
        /// <param name="avgTimePerFrame">キャプチャするビデオの秒間当たりのフレーム数の逆数(未使用)</param>
        /// <param name="audioSamplesPerSec">キャプチャするオーディオサンプリングレート</param>
        /// <param name="audioBitsPerSample">キャプチャするオーディオサンプルビット数</param>
        /// <param name="audioChannels">キャプチャするオーディオチャンネル</param>
        /// <returns>0:正常 0以外:異常</returns>
        [DllImport("Capture.dll", CharSet = CharSet.Unicode)]
        private static extern int Execute(
            string outputFilePath,
            [MarshalAs(UnmanagedType.Bool)] bool isAudioCaptureOnly,
            string videoCompressorFilterName,
            int monitorNum,
            int left,
            int top,
            int right,
            int bottom,
            int frameRate,
            int avgTimePerFrame,
            int audioSamplesPerSec,
            int audioBitsPerSample,
            int audioChannels);

        /// <summary>
        /// キャプチャを完了する
        /// </summary>
        /// <returns>0:正常 0以外:異常</returns>
        [DllImport("Capture.dll")]
        private static extern int Complete();

        /// <summary>
        /// キャプチャ完了メソッドが完了しているかどうかを返す
        /// </summary>
        /// <returns>true:完了 false:未完了</returns>
        [DllImport("Capture.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsCompleted();

        /// <summary>
        /// フィルタ選択ダイアログを表示して選択したフィルタ名を返す
        /// </summary>
        /// <param name="hwnd">親ウィンドウのハンドル</param>
        /// <returns>選択したフィルタ名</returns>
        [DllImport("Capture.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.BStr)]
        private static extern string ShowCompressorSelectDialog(IntPtr hwnd);

        /// <summary>
        /// シェルを使用してファイルを実行する
        /// </summary>
        /// <param name="lpExecInfo">実行情報</param>
        /// <returns>true:成功 false:失敗</returns>
        [DllImport("shell32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool ShellExecuteEx(ref SHELLEXECUTEINFO lpExecInfo);

        #endregion

        #region 列挙型

        /// <summary>
        /// コントロールの状態
        /// </summary>
        private enum EnableStatus
        {
            /// <summary>
            /// 通常時
            /// </summary>
            Normal,

            /// <summary>
            /// キャプチャ時
            /// </summary>
            Capture,

            /// <summary>
            /// 変換時
            /// </summary>
            Convert,
        }

        /// <summary>
        /// ShellExecuteExのマスク
        /// </summary>
        [Flags]
        private enum SEE_MASK
        {
            /// <summary>
            /// The values match the Win32 SEE_MASK_ constants, and the Flags attribute lets them be
            /// combined with bitwise OR in the fMask field.
            /// </summary>
            NOCLOSEPROCESS = 64,
            NOASYNC = 256,
            WAITFORINPUTIDLE = 33554432,
        }

        /// <summary>
        /// ウィンドウの表示方法
        /// </summary>
        private enum SW
        {
            /// <summary>
            /// These are the Win32 show-window constants; aliases such as NORMAL and SHOWNORMAL, or
            /// MAX and FORCEMINIMIZE, share one value, so a switch over this enum cannot tell them
            /// apart.
            /// </summary>
            HIDE = 0,
            SHOWNORMAL = 1,
            NORMAL = 1,
            SHOWMINIMIZED = 2,
            SHOWMAXIMIZED = 3,
            MAXIMIZE = 3,
            SHOWNOACTIVATE = 4,
            SHOW = 5,
            MINIMIZE = 6,
            SHOWMINNOACTIVE = 7,
            SHOWNA = 8,
            RESTORE = 9,
            SHOWDEFAULT = 10,
            FORCEMINIMIZE = 11,
            MAX = 11,
        }

        #endregion

        #region 構造体

        /// <summary>
        /// ShellExecuteExの実行情報
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct SHELLEXECUTEINFO
        {
            /// <summary>
            /// Sequential layout means the field order here must match the native SHELLEXECUTEINFO
            /// exactly, and cbSize has to be set to the marshaled size of this struct before
            /// ShellExecuteEx is called.
            /// </summary>
            public int cbSize;
            public SEE_MASK fMask;
            public IntPtr hwnd;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpVerb;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpFile;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpParameters;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpDirectory;
            public SW nShow;
            public IntPtr hInstApp;
            public IntPtr lpIDList;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpClass;
            public UIntPtr hKeyClass;
            public uint dwHotKey;
            public IntPtr hIcon;
            /// <summary>
            /// The native call fills hProcess only when NOCLOSEPROCESS is set in fMask; otherwise
            /// it stays zero.
            /// </summary>
            public IntPtr hProcess;
        }

        #endregion

        #region デリゲート

        /// <summary>
        /// Enableを変更するコールバック
        /// </summary>
        /// <param name="status">コントロールの状態</param>
        private delegate void ChangeEnableCallback(EnableStatus status);

        /// <summary>
        /// 確認メッセージを表示するコールバック
        /// </summary>
        /// <param name="msg">メッセージ</param>
        private delegate DialogResult ShowConfirmMessageCallback(string msg);

        /// <summary>
        /// メッセージを表示するコールバック
        /// </summary>
        /// <param name="msg">メッセージ</param>
        private delegate void ShowMessageCallback(string msg);

        #endregion

        #region クラス

        /// <summary>
        /// オーディオ入力デバイスが見つからなかった時の例外
        /// </summary>
        private class AudioInputDeviceCannotFindException : Exception
        {
            /// <summary>
            /// 引数なしのコンストラクタ
            /// </summary>
            public AudioInputDeviceCannotFindException()
            {
            }

            /// <summary>
            /// メッセージありのコンストラクタ
            /// </summary>
            /// <param name="message">メッセージ</param>
            public AudioInputDeviceCannotFindException(string message)
                : base(message)
            {
            }
        }

        /// <summary>
        /// iTunesが見つからなかった時の例外
        /// </summary>
        private class ITunesCannotFindException : Exception
        {
            /// <summary>
            /// 引数なしのコンストラクタ
            /// </summary>
            public ITunesCannotFindException()
            {
            }

            /// <summary>
            /// メッセージありのコンストラクタ
            /// </summary>
            /// <param name="message">メッセージ</param>
            public ITunesCannotFindException(string message)
                : base(message)
            {
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainForm()
        {
            // InitializeComponent also binds the preset combo, the hidden compressor text box and
            // the form location to Properties.Settings, so those saved values are in place before
            // MainForm_Load runs.
            this.InitializeComponent();
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 起動時の処理
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントのタイプ</param>
        private void MainForm_Load(object sender, EventArgs e)
        {
            // 起動引数の確認
            string[] args = Environment.GetCommandLineArgs();
            // The program exits immediately unless the first argument matches this fixed token, so
            // it only runs when started by its launcher.
            if (args.Length < 2 || !args[1].Equals("melretra"))
            {
                // Environment.Exit ends the process at once, without FormClosing or FormClosed, so
                // Properties.Settings is not saved on this path.
                Environment.Exit(1);
            }

            // 実行フォルダに日本語が含まれていないか
            if (this.IsIncludeZenkaku(args[0]))
            {
                // args[0] is the path of the executable as the runtime reports it, so a
                // double-byte character in any parent folder name also triggers this message.
                this.ShowMessage("本ソフトウェアは日本語を含むフォルダ（上位フォルダ含む）の下では動作させることができません。\n日本語を含まないフォルダに再配置するか英語のフォルダ名にリネームしてください。");
                Environment.Exit(1);
            }

            // AxReg未登録の時にレジストリ登録(初回起動時のみチェック)
            if (!Properties.Settings.Default.IsAxRegistered)
            {
                try
                {
                    System.Diagnostics.Process p = new System.Diagnostics.Process();
                    // The registration tool is looked up beside the entry assembly rather than in
                    // the working directory, so it must be shipped in the same folder.
                    p.StartInfo.FileName = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location) + @"\AxReg.exe";
                    // Shell execution is needed for the runas verb set below to have any effect;
                    // with it, CreateNoWindow is ignored and the Hidden window style is what keeps
                    // the tool out of sight.
                    p.StartInfo.UseShellExecute = true;
                    p.StartInfo.CreateNoWindow = true;
                    p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;

                    // OSがバージョンが6(Windows Vista)以上の場合は管理者権限要求
                    switch (this.GetOSVersion())
                    {
                        // GetOSVersion returns OS_OTHERS for anything it does not map, which
                        // matches neither case, so Verb stays unset and the tool runs with the
                        // current rights.
                        case WINDOWS_VISTA:
                        case WINDOWS_7:
                            // Vista and later get the runas verb to request elevation for the
                            // registration tool; older versions run it without elevation.
                            p.StartInfo.Verb = "runas";
                            break;
                    }

                    // The tool receives the same fixed token that this program itself requires as
                    // its first argument.
                    p.StartInfo.Arguments = "melretra";

                    // 実行
                    p.Start();

                    // 完了を待つ
                    p.WaitForExit();

                    // 戻り値の取得
                    string ret = p.ExitCode.ToString();
                    // Any non-zero exit code, or a failure to start (including a declined
                    // elevation prompt), ends up in the catch and terminates the program.
                    if (!ret.Equals("0"))
                    {
                        // The exception carries no message because its only job is to reach the
                        // shared catch below, which shows one fixed message for every failure.
                        throw new Exception();
                    }

                    // 1度成功したら２度と実行しないために設定を保存
                    Properties.Settings.Default.IsAxRegistered = true;
                }
                catch
                {
                    // Every failure here, whether the exit code, a missing AxReg.exe or a refused
                    // elevation, leads to the same message and exit, and IsAxRegistered stays
                    // false so the next start tries again.
                    this.ShowMessage("管理者権限で実行してください。");
                    Environment.Exit(1);
                }
            }

            // 以下、前回の設定をロードして画面に表示
            Properties.Settings.Default.FileSaveDirPath_iTunes = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
            // LoadPreset fills the combo items, so it must run before the saved preset name is
            // assigned, because SelectedItem can only match an item already in the list.
            this.LoadPreset();

            // プリセット情報
            string selectedPreset = Properties.Settings.Default.SelectedPreset;
            if (!string.IsNullOrEmpty(selectedPreset))
            {
                // Assigning SelectedItem raises SelectedValueChanged when the selection changes,
                // which fills the preset labels and recomputes the enable state.
                this.cbPreset.SelectedItem = selectedPreset;
            }

            // 圧縮フィルタ名
            string videoCompressorFilterName = Properties.Settings.Default.VideoCompressorFilterName;
            // When no compressor was ever chosen, the text becomes the fixed "無圧縮" label, and
            // StartCapture later passes whatever this box holds to Execute as the filter name.
            this.txtVideoCompressorFilter_Capture.Text = !string.IsNullOrEmpty(videoCompressorFilterName) ? videoCompressorFilterName : "無圧縮";

            // Zero values are passed directly because the parameterless SetSizeInfo would parse
            // the still-empty coordinate boxes and throw a FormatException; the labels then read
            // 0×0 and 00:00:00.
            this.SetSizeInfo(0, 0, 0, 0);
            this.SetTimeInfo(0, 0, 0);

            // The form is moved to the screen origin after loading, which overrides the position
            // restored through the DisplayPosition binding.
            this.Location = new Point(0, 0);

            // At startup the coordinate boxes are empty, so Normal leaves Start and both
            // destination checkboxes disabled until a rectangle arrives from the capture window.
            this.ChangeEnable(EnableStatus.Normal);
        }

        /// <summary>
        /// 終了時の処理
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントのタイプ</param>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // キャプチャ中はキャプ郎の終了不可
            // 録画を停止するボタンだけ有効なので、終了する場合は先に録画を停止してもらうようにする
            if (!IsCompleted())
            {
                // Cancelling keeps the form, and with it the native capture session, alive; the
                // user has to press the stop button first, which is the only control enabled
                // during capture.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 終了後の処理
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントのタイプ</param>
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // 読み込んだ設定を保存する
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// 変換ファイルの保存ディレクトリ選択ボタン押下
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントのタイプ</param>
        private void btnChangeFileSaveDirPath_Click(object sender, EventArgs e)
        {
            // The chosen folder becomes the iTunes output folder for this run only, because
            // MainForm_Load resets FileSaveDirPath_iTunes to the executable's folder on every
            // start.
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = "iTunesに自動保存するファイルを保存しておくフォルダを選択してください。";
            fbd.RootFolder = Environment.SpecialFolder.Desktop;
            fbd.ShowNewFolderButton = true;
            if (!string.IsNullOrEmpty(Properties.Settings.Default.FileSaveDirPath_iTunes))
            {
                fbd.SelectedPath = Properties.Settings.Default.FileSaveDirPath_iTunes;
            }

            // Only OK stores the new path; cancelling leaves the previous folder in the settings.
            if (fbd.ShowDialog(this) == DialogResult.OK)
            {
                Properties.Settings.Default.FileSaveDirPath_iTunes = fbd.SelectedPath;
            }
        }

        /// <summary>
        /// キャプチャ範囲指定ボタン押下
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントのタイプ</param>
        private void btnShowCaptureForm_Click(object sender, EventArgs e)
        {
            // Passing null for both sizes keeps the capture window at its current size, or at
            // whatever size CaptureForm gives itself when it is first created.
            this.ShowCaptureForm(null, null);
        }

        /// <summary>
        /// キャプチャ範囲指定ボタン押下 / 320x240
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントのタイプ</param>
        private void btnShowCaptureFormWithSize01_Click(object sender, EventArgs e)
        {
            // The fixed-size buttons pass width and height as the outer Size of the capture
            // window; the recorded rectangle is whatever CaptureForm then reports through
            // OnRectUpdate.
            this.ShowCaptureForm(320, 240);
        }

        /// <summary>
        /// キャプチャ範囲指定ボタン押下 / 320x180
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントのタイプ</param>
        private void btnShowCaptureFormWithSize02_Click(object sender, EventArgs e)
        {
            this.ShowCaptureForm(320, 180);
        }

        /// <summary>
        /// キャプチャ範囲指定ボタン押下 / 480x320
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントのタイプ</param>
        private void btnShowCaptureFormWithSize03_Click(object sender, EventArgs e)
        {
            this.ShowCaptureForm(480, 320);
        }

        /// <summary>
        /// キャプチャ範囲指定ボタン押下 / 480x270
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントのタイプ</param>
        private void btnShowCaptureFormWithSize04_Click(object sender, EventArgs e)
        {
            this.ShowCaptureForm(480, 270);
        }

        /// <summary>
        /// キャプチャ範囲指定ボタン押下 / 640x480
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントのタイプ</param>
        private void btnShowCaptureFormWithSize05_Click(object sender, EventArgs e)
        {
            this.ShowCaptureForm(640, 480);
        }

        /// <summary>
        /// フィルタ選択ダイアログ表示ボタン押下
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントのタイプ</param>
        private void btnSelectVideoCompressorFilter_Click(object sender, EventArgs e)
        {
            // The native dialog is owned by this form's window handle and returns the chosen
            // filter name as a BSTR marshaled to a string.
            string filterName = ShowCompressorSelectDialog(this.Handle);
            if (!string.IsNullOrEmpty(filterName))
            {
                // An empty or null result, as on a cancelled dialog, keeps the previous filter; a
                // new name reaches the settings through the text box's data binding.
                this.txtVideoCompressorFilter_Capture.Text = filterName;
            }
        }

        /// <summary>
        /// キャプチャ範囲の更新時
        /// </summary>
        /// <param name="rect">キャプチャ範囲</param>
        private void OnCaptureFormRectUpdate(Rectangle rect)
        {
            // Rectangle.Right and Bottom are Left + Width and Top + Height, so later Right − Left
            // gives the width; a 320×240 rectangle at (100, 50) is stored as 100, 50, 420 and 290.
            this.txtLeft.Text = rect.Left.ToString();
            this.txtTop.Text = rect.Top.ToString();
            this.txtRight.Text = rect.Right.ToString();
            this.txtBottom.Text = rect.Bottom.ToString();

            // The parameterless overload reparses the four boxes just written, so their text is
            // known to be numeric at this point.
            this.SetSizeInfo();
        }

        /// <summary>
        /// プリセット選択変更時
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントのタイプ</param>
        private void cbPreset_SelectedValueChanged(object sender, EventArgs e)
        {
            // The target of the newly chosen preset decides which destination checkboxes may be
            // used, so the enable state is recomputed after the labels are refreshed.
            this.RefreshPresetInfo();
            this.ChangeEnable(EnableStatus.Normal);
        }

        /// <summary>
        /// キャプチャ開始ボタン押下
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントのタイプ</param>
        private void btnStart_Click(object sender, EventArgs e)
        {
            // Both destinations are rejected only when both checkboxes are enabled and checked. A
            // disabled, checked box is ignored.
            if ((this.chkRegistiTunes.Enabled && this.chkRegistiTunes.Checked)
                && (this.chkSaveWalker.Enabled && this.chkSaveWalker.Checked))
            {
                this.ShowMessage("｢iTunesに転送｣と｢WALKMANに転送｣は、どちらか片方だけを選択してください。");
                return;
            }

            // The destinations are copied into fields now because btnEnd_Click and
            // ConvertProcess_Exited read the fields, not the checkboxes, which ChangeEnable
            // disables during capture.
            this._isRegistiTunes = this.chkRegistiTunes.Enabled && this.chkRegistiTunes.Checked;
            this._isSaveWalker = this.chkSaveWalker.Enabled && this.chkSaveWalker.Checked;

            this.StartCapture();
        }

        /// <summary>
        /// キャプチャ開始（iTunes転送）ボタン押下
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントのタイプ</param>
        private void btnStartWithRegistiTunes_Click(object sender, EventArgs e)
        {
            // This start button forces the iTunes destination whatever the checkboxes show, and
            // clears the other destination so only one is ever set.
            this._isRegistiTunes = true;
            this._isSaveWalker = false;

            this.StartCapture();
        }

        /// <summary>
        /// キャプチャ開始（WALKMAN転送）ボタン押下
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントのタイプ</param>
        private void btnStartWithSaveWalker_Click(object sender, EventArgs e)
        {
            // 念の為もう一回アクセス可能かどうか確認 ここでNG有り得る(特にWalkman)
            string walkerVideoDirectoryPath = this.GetWalkerVideoDirectoryPath();
            // The device is looked up before recording starts, and btnEnd_Click looks again after
            // stopping, since the drive can be removed in between.
            if (string.IsNullOrEmpty(walkerVideoDirectoryPath))
            {
                this.ShowMessage(MSG_ERROR_WALKMAN_DIR_CANNOT_DETECT);
                return;
            }

            this._isRegistiTunes = false;
            this._isSaveWalker = true;

            this.StartCapture();
        }

        /// <summary>
        /// サポート情報表示ボタン押下
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントのタイプ</param>
        private void btnShowSupport_Click(object sender, EventArgs e)
        {
            // インターネットブラウザを起動して「キャプ郎」のサポート情報を表示する
            System.Diagnostics.Process.Start(Properties.Settings.Default.Support_URL);
        }

        /// <summary>
        /// キャプチャを開始する
        /// </summary>
        private void StartCapture()
        {
            // 設定をロードする
            XmlNode selectedPreset = this.GetSelectedPreset();
            // GetSelectedPreset returns null when no combo item is selected, for example when the
            // saved preset name is no longer in preset.xml.
            if (selectedPreset == null)
            {
                this.ShowMessage("プリセットを選択してください");
                return;
            }

            // フォーマット
            string format = selectedPreset.SelectSingleNode("convert/format").InnerText.ToLower();

            // オーディオキャプチャのみか？
            this._isAudioCaptureOnly = this.IsAudioCaptureOnlyFormat(format);
            // An audio-only preset skips every rectangle check, and the _image fields are not
            // refreshed for it.
            if (!this._isAudioCaptureOnly)
            {
                if (!this.IsCaptureSizeSetup())
                {
                    this.ShowMessage("キャプチャ範囲を選択してください");
                    return;
                }

                // The boxes are filled only by OnCaptureFormRectUpdate with integers, and
                // IsCaptureSizeSetup has just confirmed none is empty, so these conversions have
                // numeric input.
                int left = Convert.ToInt32(this.txtLeft.Text);
                int top = Convert.ToInt32(this.txtTop.Text);
                int right = Convert.ToInt32(this.txtRight.Text);
                int bottom = Convert.ToInt32(this.txtBottom.Text);

                // With a 1920×1080 primary screen at the origin, a rectangle from 1800 to 2000
                // horizontally is refused because its right edge 2000 is past 1920; an area on a
                // second monitor is refused the same way.
                Rectangle primaryRect = Screen.PrimaryScreen.Bounds;
                // Only areas fully inside the primary screen are accepted, because the capture
                // library receives plain primary-screen coordinates.
                if (!(left >= primaryRect.Left && top >= primaryRect.Top && primaryRect.Right >= right && primaryRect.Bottom >= bottom))
                {
                    this.ShowMessage("プライマリスクリーン範囲外のキャプチャには対応していません");
                    return;
                }

                // キャプチャの範囲の広さを取得
                int captureWidth = Convert.ToInt32(this.txtRight.Text) - Convert.ToInt32(this.txtLeft.Text);
                // With the edges 100, 50, 420 and 290 the size is 320×240, which passes the
                // 160-pixel minimum on both sides.
                int captureHeight = Convert.ToInt32(this.txtBottom.Text) - Convert.ToInt32(this.txtTop.Text);

                // 広さがそれぞれ160以上になるか
                if (!(captureWidth >= CAPTURE_WIDTH_MINIMUM && captureHeight >= CAPTURE_HEIGHT_MINIMUM))
                {
                    this.ShowMessage("縦横160px以上のサイズで範囲を指定してください");
                    return;
                }

                // 変換サイズを取得
                string convertWidthXML = selectedPreset.SelectSingleNode("convert/width").InnerText;
                string convertHeightXML = selectedPreset.SelectSingleNode("convert/height").InnerText;

                // A preset with an empty width or height skips this size check and is later
                // converted without scaling.
                if (!(string.IsNullOrEmpty(convertWidthXML) || string.IsNullOrEmpty(convertHeightXML)))
                {
                    // A preset of 320×180 refuses a 300×240 area because 300 < 320, so the scaling
                    // step in btnEnd_Click only ever shrinks the picture, never enlarges it.
                    int convertWidth = Convert.ToInt32(convertWidthXML);
                    int convertHeight = Convert.ToInt32(convertHeightXML);

                    // コンバート後のサイズ以上か
                    if (!(captureWidth >= convertWidth && captureHeight >= convertHeight))
                    {
                        this.ShowMessage("キャプチャ範囲のサイズはプリセットの変換サイズ以上になるように設定してください");
                        return;
                    }
                }
            }

            // ファイル拡張子の情報からキャプチャファイルのパスを決める
            this._fileSuffix = DateTime.Now.ToString("yyyyMMdd_HHmmss");
            // The timestamp suffix ties together the temp capture, the converted file and the
            // thumbnail. Two captures within the same second would share names.
            this._captureFilePath = string.Format(System.IO.Path.GetTempPath() + @"capture_{0}.avi", this._fileSuffix);

            // キャプチャ初期化
            Initialize();

            // Initialize runs before this try, so an exception from it is not handled by the catch
            // below.
            try
            {
                // 録画を停止するボタンのみ有効化する
                this.ChangeEnable(EnableStatus.Capture);

                // 音声系の設定
                int samplingFrequency = Convert.ToInt32(selectedPreset.SelectSingleNode("capture/samplingFrequency").InnerText);
                // These capture/ nodes go straight to Execute; a missing node or non-numeric text
                // throws here, and the catch then stops the timer, calls Complete and reports a
                // failed start.
                int quantizationBitRate = Convert.ToInt32(selectedPreset.SelectSingleNode("capture/quantizationBitRate").InnerText);
                int audioChannel = Convert.ToInt32(selectedPreset.SelectSingleNode("capture/channel").InnerText);

                // キャプチャの実行
                int ret = -1;

                // キャプチャ開始の時間を取る
                this._startTime = DateTime.Now;

                // キャプチャ中の時間を表示するタイマー始動
                this.timer.Enabled = true;

                if (!this._isAudioCaptureOnly)
                {
                    // 変換ファイル用の内容を取得
                    string videoCompressorFilterName = this.txtVideoCompressorFilter_Capture.Text;

                    // 動画系の設定
                    int frameRate = Convert.ToInt32(selectedPreset.SelectSingleNode("capture/frameRate").InnerText);

                    // 1フレーム間にかかる時間と秒数を算出
                    decimal avgTimePerFrameSecond = Math.Floor((new decimal(1) / Convert.ToDecimal(frameRate)) * 10000000);
                    // The value is in 100-nanosecond units, the reciprocal of the frame rate times
                    // 10,000,000, rounded down: 15 fps gives 666,666 and 30 fps gives 333,333. A
                    // frame rate of 0 throws on the division and ends in the catch.
                    int avgTimePerFrame = Convert.ToInt32(avgTimePerFrameSecond);

                    // キャプチャ対象範囲の取得
                    this._imageLeft = Convert.ToInt32(this.txtLeft.Text);
                    this._imageTop = Convert.ToInt32(this.txtTop.Text);
                    this._imageRight = Convert.ToInt32(this.txtRight.Text);
                    this._imageBottom = Convert.ToInt32(this.txtBottom.Text);

                    // The rectangle just stored in the _image fields is the one recorded here;
                    // btnEnd_Click reuses it for the thumbnail and the scaling math, so it has to
                    // stay untouched until conversion starts.
                    ret = Execute(
                        this._captureFilePath,
                        false,
                        videoCompressorFilterName,
                        1,
                        this._imageLeft,
                        this._imageTop,
                        this._imageRight,
                        this._imageBottom,
                        frameRate,
                        avgTimePerFrame,
                        samplingFrequency,
                        quantizationBitRate,
                        audioChannel);
                }
                else
                {
                    // Audio-only capture passes an empty filter name and a zero rectangle, and
                    // leaves the _image fields as they were.
                    ret = Execute(
                        this._captureFilePath,
                        true,
                        string.Empty,
                        1,
                        0,
                        0,
                        0,
                        0,
                        0,
                        0,
                        samplingFrequency,
                        quantizationBitRate,
                        audioChannel);
                }

                if (ret != 0)
                {
                    // -1111 is the capture library's code for a missing audio input device, which
                    // is treated as fatal and exits the application.
                    if (ret == -1111)
                    {
                        throw new AudioInputDeviceCannotFindException();
                    }

                    // Any other non-zero code becomes a generic failure; the catch shows its
                    // message after a fixed prefix and returns to the Normal state.
                    throw new ApplicationException();
                }
            }
            catch (Exception ex)
            {
                // The elapsed-time timer was started before Execute, so it is stopped here or the
                // label would keep counting after a failed start.
                this.timer.Enabled = false;
                this.captureEndTimer.Enabled = false;

                // Complete is called to release whatever the native side set up before the
                // failure, and any exception it throws is ignored so the error message below is
                // still shown.
                try
                {
                    // キャプチャを強制終了する
                    Complete();
                }
                catch
                {
                }

                // The type is compared exactly, so only this exception class leads to the exit
                // path; every other exception returns to the Normal state.
                if (ex.GetType() == typeof(AudioInputDeviceCannotFindException))
                {
                    this.ShowMessage("オーディオ入力デバイスを検出できませんでした。\nオーディオの設定を確認してソフトを再起動してください。");
                    Environment.Exit(1);
                }
                else
                {
                    this.ShowMessage("キャプチャを正常に開始できませんでした。" + ex.Message);
                    this.ChangeEnable(EnableStatus.Normal);
                }
            }
        }

        /// <summary>
        /// キャプチャ終了ボタン押下
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントのタイプ</param>
        private void btnEnd_Click(object sender, EventArgs e)
        {
            int ret = 0;

            try
            {
                // Stopping the timer first freezes the label at the final recording length while
                // the later dialogs are open.
                this.timer.Enabled = false;

                // 録画停止タイマーを無効にする
                this.captureEndTimer.Enabled = false;

                // キャプチャを終了する
                ret = Complete();
                // On failure the temp capture file is left on disk.
                if (ret != 0)
                {
                    this.ShowMessage("キャプチャの完了に失敗しました。return value = " + ret.ToString());
                    // The Normal state re-enables the form so the user can start another recording
                    // after a failed Complete.
                    this.ChangeEnable(EnableStatus.Normal);
                    return;
                }

                // 保存形式などを読み取る
                XmlNode selectedPreset = this.GetSelectedPreset();
                // The preset is read again at stop time; the combo is disabled during Capture, so
                // this is the same preset used at start. With format mp4 and the iTunes
                // destination, the output becomes convert_<suffix>.mp4 in the iTunes folder from
                // the settings.
                string format = selectedPreset.SelectSingleNode("convert/format").InnerText.ToLower();

                // 宛先目的選択時にファイルのパスを決める
                if (this._isRegistiTunes)
                {
                    // iTunes転送の場合はiTunes用のフォルダへ設定
                    this._convertFilePath = string.Format(Properties.Settings.Default.FileSaveDirPath_iTunes + @"\convert_{0}." + format, this._fileSuffix);
                }
                else if (this._isSaveWalker)
                {
                    // Walkman
                    string walkerVideoDirectoryPath = this.GetWalkerVideoDirectoryPath();
                    // A drive with both folders may have disappeared since recording started; in
                    // that case the catch below shows the device message and the Normal state
                    // returns.
                    if (string.IsNullOrEmpty(walkerVideoDirectoryPath))
                    {
                        // The temporary capture is deleted before throwing, because the catch
                        // below does not remove it and nothing else will.
                        File.Delete(this._captureFilePath);
                        throw new ApplicationException(MSG_ERROR_WALKMAN_DIR_CANNOT_DETECT);
                    }

                    // サムネイル用ファイルのフルパス
                    this._walkerThumbnailFilePath = string.Format(walkerVideoDirectoryPath + @"\convert_{0}.jpg", this._fileSuffix);

                    // サムネイルのサイズ生成
                    decimal maxWidth = Convert.ToDecimal(WALKER_THUMBNAIL_WIDTH_MAX);
                    decimal maxHeight = Convert.ToDecimal(WALKER_THUMBNAIL_HEIGHT_MAX);
                    decimal captureWidth = Convert.ToDecimal(this._imageRight) - Convert.ToDecimal(this._imageLeft);
                    // When the capture is audio-only, the _image fields keep the values of an
                    // earlier video capture or zero. A zero height makes the decimal division here
                    // throw, and the outer catch reports it.
                    decimal captureHeight = Convert.ToDecimal(this._imageBottom) - Convert.ToDecimal(this._imageTop);
                    // The thumbnail uses the same fit-inside rule as the conversion, bounded by
                    // 160×120. For example, a 640×360 area has a ratio of 1.78, which is at least
                    // 1.33, so the width becomes 160 and the height becomes 360 × 0.25 = 90.
                    bool aspectRatio = captureWidth / captureHeight >= maxWidth / maxHeight;
                    // When the capture ratio equals the 160:120 limit, as for 640×480, the test is
                    // true, so the width is 160 and the height is 480 × 0.25 = 120, exactly the
                    // limit.
                    decimal multipleNum = (aspectRatio) ? (maxWidth / captureWidth) : (maxHeight / captureHeight);
                    int thumbnailWidth = (aspectRatio) ? WALKER_THUMBNAIL_WIDTH_MAX : Convert.ToInt32(Math.Truncate(captureWidth * multipleNum));
                    int thumbnailHeight = (!aspectRatio) ? WALKER_THUMBNAIL_HEIGHT_MAX : Convert.ToInt32(Math.Truncate(captureHeight * multipleNum));
                    // Odd sizes are lowered by one so the size given to ffmpeg with -s stays even;
                    // a computed height of 91 would become 90.
                    thumbnailWidth = (thumbnailWidth % 2 != 0) ? thumbnailWidth - 1 : thumbnailWidth;
                    thumbnailHeight = (thumbnailHeight % 2 != 0) ? thumbnailHeight - 1 : thumbnailHeight;

                    // サムネイル作成
                    string ffmpegArgumentFormat = @"-i ""{0}"" -f image2 -ss 1 -vframes 1 -s {2}x{3} -an ""{1}""";
                    // The options ask ffmpeg to seek one second into the capture, write a single
                    // frame as an image in the given size, and ignore audio; the JPEG lands beside
                    // the converted video in the VIDEO folder.
                    string thumbnailArgument = string.Format(
                        ffmpegArgumentFormat,
                        this._captureFilePath,
                        this._walkerThumbnailFilePath,
                        thumbnailWidth,
                        thumbnailHeight);

                    System.Diagnostics.Process thumbnailProcess = new System.Diagnostics.Process();
                    thumbnailProcess.StartInfo.FileName = "ffmpeg.exe";
                    thumbnailProcess.StartInfo.Arguments = thumbnailArgument;
                    thumbnailProcess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                    thumbnailProcess.StartInfo.CreateNoWindow = true;
                    // The thumbnail run blocks the UI thread until ffmpeg exits, and its exit code
                    // is not read, so conversion goes ahead whether or not the image was written.
                    thumbnailProcess.Start();
                    thumbnailProcess.WaitForExit();
                    thumbnailProcess.Dispose();

                    // 変換ファイル用ファイルのフルパス
                    this._convertFilePath = string.Format(walkerVideoDirectoryPath + @"\convert_{0}." + format, this._fileSuffix);
                }
                else
                {
                    // iTunes転送（チェック無し）・iTunes以外の場合は、保存ダイアログを出して保存場所を決めてもらう
                    SaveFileDialog sfd = new SaveFileDialog();
                    // The suggested file name uses the same timestamp suffix as the temporary
                    // capture, so the two can be matched.
                    sfd.FileName = string.Format(@"convert_{0}." + format, this._fileSuffix);
                    string selectedDir = Properties.Settings.Default.FileSaveDirPath_No_iTunes;
                    // The dialog opens in the last folder used for this case, or in the user's
                    // Documents folder when none was saved.
                    sfd.InitialDirectory = !string.IsNullOrEmpty(selectedDir) ? selectedDir : Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    // With format mp4 the filter reads "mp4ファイル(*.mp4)|*.mp4", so the dialog only
                    // lists files of the preset's extension.
                    sfd.Filter = string.Format("{0}ファイル(*." + format + ")|*." + format, format);
                    sfd.Title = "保存先のファイルを選択またはファイル名を入力してください";
                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        // Any existing target is deleted up front, so ffmpeg writes a fresh file
                        // instead of stopping to ask about overwriting.
                        if (File.Exists(sfd.FileName))
                        {
                            File.Delete(sfd.FileName);
                        }

                        this._convertFilePath = sfd.FileName;
                        // The folder is remembered for the next save, while the file name itself
                        // is not kept.
                        Properties.Settings.Default.FileSaveDirPath_No_iTunes = Path.GetDirectoryName(sfd.FileName);
                    }
                    else
                    {
                        // 保存ダイアログをキャンセルした場合はキャプチャファイルを削除して終了
                        File.Delete(this._captureFilePath);
                        // Cancelling the dialog discards the recording entirely, because the
                        // temporary capture was deleted on the line before.
                        this.ChangeEnable(EnableStatus.Normal);
                        return;
                    }
                }

                // 音声系の設定
                string audioCodec = selectedPreset.SelectSingleNode("convert/audioCodec").InnerText;
                // These convert/ audio values describe the output encoding and are separate from
                // the capture/ values given to Execute; the codec text is passed to ffmpeg
                // verbatim.
                int samplingFrequency = Convert.ToInt32(selectedPreset.SelectSingleNode("convert/samplingFrequency").InnerText);
                int audioBitRate = Convert.ToInt32(selectedPreset.SelectSingleNode("convert/audioBitRate").InnerText);

                // コンバートコマンドの作成
                string convertArgument = string.Empty;
                if (!this._isAudioCaptureOnly)
                {
                    // avi本体の情報を書き換える
                    this.RewriteAVIInfo();

                    // videoCodec, frameRate and videoBitRate are read only on this video path,
                    // after RewriteAVIInfo has patched the frame timing of the temporary AVI.
                    string videoCodec = selectedPreset.SelectSingleNode("convert/videoCodec").InnerText;
                    int frameRate = Convert.ToInt32(selectedPreset.SelectSingleNode("convert/frameRate").InnerText);
                    int videoBitRate = Convert.ToInt32(selectedPreset.SelectSingleNode("convert/videoBitRate").InnerText);

                    // Only the width is tested here; StartCapture already refused a start unless
                    // both width and height were empty or both numeric.
                    if (!string.IsNullOrEmpty(selectedPreset.SelectSingleNode("convert/width").InnerText))
                    {
                        int scaleWidth = Convert.ToInt32(selectedPreset.SelectSingleNode("convert/width").InnerText);
                        int scaleHeight = Convert.ToInt32(selectedPreset.SelectSingleNode("convert/height").InnerText);

                        // プリセットサイズ調整・黒帯
                        int captureWidth = scaleWidth;
                        // These defaults apply when the capture area already equals the preset
                        // size; since StartCapture requires the capture to be at least as large as
                        // the preset on both sides, the smaller-or-equal test below is true only
                        // for an exact match, and then no padding is added.
                        int captureHeight = scaleHeight;
                        int padLeft = 0;
                        int padTop = 0;
                        int padRight = 0;
                        int padBottom = 0;

                        // キャプチャ範囲の調整
                        if (!(this._imageRight - this._imageLeft <= scaleWidth && this._imageBottom - this._imageTop <= scaleHeight))
                        {
                            // Decimal arithmetic keeps the ratio comparison and the scale factor
                            // exact before the result is truncated to whole pixels.
                            decimal maxWidth = Convert.ToDecimal(scaleWidth);
                            decimal maxHeight = Convert.ToDecimal(scaleHeight);
                            decimal captureWidthDecimal = Convert.ToDecimal(this._imageRight) - Convert.ToDecimal(this._imageLeft);
                            decimal captureHeightDecimal = Convert.ToDecimal(this._imageBottom) - Convert.ToDecimal(this._imageTop);
                            // The capture area is scaled down to fit inside the preset size while
                            // keeping its aspect ratio. The wider side is pinned to the limit. For
                            // example, with a 640×480 area into 320×180, 640/480 is below 320/180,
                            // so the height is fixed at 180 and the width becomes 640 × 0.375 =
                            // 240.
                            bool aspectRatio = captureWidthDecimal / captureHeightDecimal >= maxWidth / maxHeight;
                            decimal multipleNum = (aspectRatio) ? (maxWidth / captureWidthDecimal) : (maxHeight / captureHeightDecimal);
                            captureWidth = (aspectRatio) ? scaleWidth : Convert.ToInt32(Math.Truncate(captureWidthDecimal * multipleNum));
                            captureHeight = (!aspectRatio) ? scaleHeight : Convert.ToInt32(Math.Truncate(captureHeightDecimal * multipleNum));

                            // 偶数になるように調整
                            captureWidth = (captureWidth % 2 != 0) ? captureWidth - 1 : captureWidth;
                            // Both scaled sides are kept even; with 640×480 into 320×180 the width
                            // 240 is already even and stays, while a computed 239 would become
                            // 238.
                            captureHeight = (captureHeight % 2 != 0) ? captureHeight - 1 : captureHeight;

                            // 黒帯の調整
                            padLeft = (scaleWidth - captureWidth) / 2;
                            // The remaining space is split between both sides; with a preset width
                            // of 320 and a scaled width of 250, padLeft is 35 and padRight 35, and
                            // the rule below turns them into 34 and 36.
                            padRight = scaleWidth - captureWidth - padLeft;
                            // Pad offsets are kept even by moving one pixel from left to right.
                            // The total padding is unchanged, so scaled width plus padding still
                            // equals scaleWidth.
                            if (padLeft % 2 != 0)
                            {
                                padLeft--;
                                padRight++;
                            }

                            // For 640×360 into 320×240, the ratio 1.78 pins the width at 320 with
                            // factor 0.5, the height becomes 180, and the 60 spare rows split into
                            // 30 on top and 30 at the bottom.
                            padTop = (scaleHeight - captureHeight) / 2;
                            padBottom = scaleHeight - captureHeight - padTop;
                            // The same even-offset rule applies vertically, moving one pixel from
                            // top to bottom.
                            if (padTop % 2 != 0)
                            {
                                padTop--;
                                padBottom++;
                            }
                        }

                        // The -padleft/-padtop/-padright/-padbottom options belong to older ffmpeg
                        // builds. The bundled ffmpeg.exe must accept them, or conversion produces
                        // no file and the Exited handler reports failure.
                        string ffmpegArgumentFormat = @" -i ""{0}"" -s {2}x{3} -padleft {4} -padtop {5} -padright {6} -padbottom {7} -qmin 10 -threads 0 -f {8} -vcodec {9} -r {10} -b {11}k -acodec {12} -ar {13} -ab {14}k ""{1}""";

                        // Index 0 is the temporary input and 1 the output, which ffmpeg takes
                        // last; 2 and 3 are the scaled size, 4 to 7 the padding, and the bit rates
                        // get a k suffix, so a preset value of 500 means 500 kbit/s.
                        convertArgument = string.Format(
                            ffmpegArgumentFormat,
                            this._captureFilePath,
                            this._convertFilePath,
                            captureWidth,
                            captureHeight,
                            padLeft,
                            padTop,
                            padRight,
                            padBottom,
                            format,
                            videoCodec,
                            frameRate,
                            videoBitRate,
                            audioCodec,
                            samplingFrequency,
                            audioBitRate);
                    }
                    else
                    {
                        // Without a preset size, no -s or padding is passed, so the output keeps
                        // the captured dimensions and only the codec, frame rate and bit rates
                        // change.
                        string ffmpegArgumentFormat = @" -i ""{0}"" -qmin 10 -threads 0 -f {2} -vcodec {3} -r {4} -b {5}k -acodec {6} -ar {7} -ab {8}k ""{1}""";

                        convertArgument = string.Format(
                            ffmpegArgumentFormat,
                            this._captureFilePath,
                            this._convertFilePath,
                            format,
                            videoCodec,
                            frameRate,
                            videoBitRate,
                            audioCodec,
                            samplingFrequency,
                            audioBitRate);
                    }
                }
                else
                {
                    // For audio-only presets no video options are given, and ffmpeg encodes only
                    // the audio of the capture into the chosen format.
                    string ffmpegArgumentFormat = @" -i ""{0}"" -f {2} -acodec {3} -ar {4} -ab {5}k ""{1}""";
                    convertArgument = string.Format(
                        ffmpegArgumentFormat,
                        this._captureFilePath,
                        this._convertFilePath,
                        format,
                        audioCodec,
                        samplingFrequency,
                        audioBitRate);
                }

                // 各パラメータを渡してコマンドプロセスを実行
                System.Diagnostics.Process convertProcess = new System.Diagnostics.Process();
                // The executable is given by bare name, so ffmpeg.exe has to be found from the
                // current directory or the search path when the process starts.
                convertProcess.StartInfo.FileName = "ffmpeg.exe";
                convertProcess.StartInfo.Arguments = convertArgument;
                convertProcess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                convertProcess.StartInfo.CreateNoWindow = true;
                // Exited is only raised when EnableRaisingEvents is true; without it,
                // ConvertProcess_Exited would never run and the form would stay disabled.
                convertProcess.EnableRaisingEvents = true;
                // Exited is raised on a thread-pool thread, so every UI update from that handler
                // goes through the Invoke-based helpers.
                convertProcess.Exited += new EventHandler(this.ConvertProcess_Exited);

                // 進捗状況をキャンセルしたかどうか
                // Reset before the start, so that an ffmpeg that ends at once has its stop kept.
                this._stopProgress = false;
                convertProcess.Start();

                // 各コントロールの使用可否制御
                // 終了ボタン/転送先選択/プリセット情報以外を使用不可
                this.ChangeEnable(EnableStatus.Convert);

                // Owning the window to this form keeps it above the main window, which is TopMost.
                ProgressWindow pw = new ProgressWindow();
                pw.Owner = this;

                // The progress animation runs on a pool thread while ShowDialog blocks this
                // handler. It stops only when _stopProgress is set, either by
                // ConvertProcess_Exited or by the catch below.
                ThreadPool.QueueUserWorkItem(new WaitCallback(this.Progress), pw);

                // ここでブロック
                pw.ShowDialog();
            }
            catch (Exception ex)
            {
                // Setting the flag stops the progress thread if it was already queued, so its
                // finally block closes the window.
                this._stopProgress = true;
                // The message shows the outer and, when present, the inner exception text, so
                // errors from the folder dialog, ffmpeg start-up or file deletion all surface
                // here.
                this.ShowMessage("キャプチャの完了時にエラーが発生しました。" + ex.Message + "\n" + (ex.InnerException != null ? ex.InnerException.Message : string.Empty));
                this.ChangeEnable(EnableStatus.Normal);
            }
        }

        /// <summary>
        /// 変換中プログレスウィンドウ表示
        /// </summary>
        /// <param name="status">画面</param>
        private void Progress(object status)
        {
            // The window arrives as the thread-pool state object and is used only through
            // IProgressCallback, whose methods are called from this pool thread.
            IProgressCallback pw = status as IProgressCallback;

            try
            {
                pw.SetText("コンバート処理を実行しています...");

                // This resets to 0 every 10 seconds and repeats until stopped. It animates only,
                // and does not reflect ffmpeg's real progress.
                while (!this._stopProgress)
                {
                    // Each pass restarts the bar at 0 and advances it one step every 100 ms, so a
                    // full sweep takes about 10 seconds.
                    pw.Begin(0, 100);

                    for (int i = 0; i < 100; i++)
                    {
                        pw.StepTo(i);
                        Thread.Sleep(100);

                        // The flag is checked on every step so the window closes within about 100
                        // ms after conversion ends.
                        if (this._stopProgress)
                        {
                            return;
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (ThreadInterruptedException)
            {
            }
            finally
            {
                if (pw != null)
                {
                    // End always runs, including on the early return, so the modal ShowDialog in
                    // btnEnd_Click is released.
                    pw.End();
                }
            }
        }

        /// <summary>
        /// コンバート処理が完了した時のイベント
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントのタイプ</param>
        private void ConvertProcess_Exited(object sender, EventArgs e)
        {
            // The capture file is deleted before the output is checked, so after a failed
            // conversion the temporary AVI is gone as well.
            try
            {
                // The progress loop is stopped first so the progress window closes before any
                // result message appears.
                this._stopProgress = true;

                // コンバートが終わったら一時ファイルを削除する
                File.Delete(this._captureFilePath);

                // ファイルの存在確認
                if (!File.Exists(this._convertFilePath))
                {
                    // A missing output file means ffmpeg failed, whatever exit code it gave,
                    // because the exit code is never read.
                    throw new ApplicationException("ファイルコンバートに失敗しました。");
                }

                FileInfo fi = new FileInfo(this._convertFilePath);

                // An empty output file counts as a failed conversion, just like a missing one.
                if (fi.Length <= 0)
                {
                    throw new ApplicationException("ファイルコンバートに失敗しました。");
                }

                // iTunes登録
                if (this._isRegistiTunes)
                {
                    // The COM reference is kept outside the inner try so the finally block can
                    // release it even when adding the file fails.
                    iTunesLib.iTunesApp itApp = null;

                    try
                    {
                        // iTunesを起動する
                        try
                        {
                            // Creating the application object starts iTunes or attaches to a
                            // running instance; any failure, such as the COM class not being
                            // registered, is turned into ITunesCannotFindException.
                            itApp = new iTunesLib.iTunesAppClass();
                        }
                        catch
                        {
                            throw new ITunesCannotFindException();
                        }

                        // ライブラリを取得する
                        using (ComRef<iTunesLib.IITLibraryPlaylist> lib = new ComRef<iTunesLib.IITLibraryPlaylist>(itApp.LibraryPlaylist))
                        {
                            // ライブラリにファイルを追加する
                            using (ComRef<iTunesLib.IITOperationStatus> trackStatus = new ComRef<iTunesLib.IITOperationStatus>(lib.Obj.AddFile(this._convertFilePath)))
                            {
                                // iTunesに同期している間はここで止まる
                                while (trackStatus.Obj.InProgress)
                                {
                                    // The import is polled every 100 ms on this pool thread while
                                    // the main form stays disabled, so the success message appears
                                    // only after iTunes has finished adding the file.
                                    System.Threading.Thread.Sleep(100);
                                }
                            }
                        }
                    }
                    finally
                    {
                        // iTunesのオブジェクトを開放する
                        if (itApp != null)
                        {
                            // The COM application object is released explicitly. Otherwise the
                            // iTunes process can stay referenced until finalization.
                            if (System.Runtime.InteropServices.Marshal.IsComObject(itApp)) System.Runtime.InteropServices.Marshal.ReleaseComObject(itApp);
                            itApp = null;
                        }
                    }
                }

                // Success is reported for every destination, including the iTunes import; for the
                // MP_ROOT device the file and thumbnail are already in its VIDEO folder.
                this.ShowMessage("キャプチャが正常に完了しました。");
            }
            catch (ITunesCannotFindException)
            {
                // This catch comes before the general one, so a missing iTunes keeps the converted
                // file and shows its own message.
                this.ShowMessage("iTunesがインストールされていません。");
            }
            catch (Exception ex)
            {
                // エラー発生時はサムネイル作成有りだった場合、thumbファイルを削除
                if (this._isSaveWalker)
                {
                    // Only the thumbnail is removed. The converted file, if any, is left in place.
                    File.Delete(this._walkerThumbnailFilePath);
                }

                // The message combines the outer and inner exception texts, so COM errors from the
                // iTunes import also appear here.
                this.ShowMessage("ファイルコンバート時にエラーが発生しました。" + ex.Message + "\n" + (ex.InnerException != null ? ex.InnerException.Message : string.Empty));
            }

            // This runs on every path out of the handler; ChangeEnable marshals itself to the UI
            // thread, where Normal re-enables the form disabled during conversion.
            this.ChangeEnable(EnableStatus.Normal);
        }

        /// <summary>
        /// 1秒ごとに録画時間を更新
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントのタイプ</param>
        private void timer_Tick(object sender, EventArgs e)
        {
            // TimeSpan.Hours is 0 to 23, so a recording longer than a day shows only the hours
            // past whole days.
            TimeSpan ts = DateTime.Now - this._startTime;
            this.SetTimeInfo(ts.Hours, ts.Minutes, ts.Seconds);
        }

        /// <summary>
        /// 録画停止タイマー
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントのタイプ</param>
        private void captureEndTimer_Tick(object sender, EventArgs e)
        {
            // 終了処理の終りの部分は同じなのでボタン押下代理でキック
            this.captureEndTimer.Enabled = false;
            // The stop button handler is reused so automatic and manual stops share one path. The
            // timer is disabled first to avoid a second tick during the handler's modal dialogs.
            this.btnEnd_Click(this.btnEnd, null);
        }

        /// <summary>
        /// AVIファイル情報変更
        /// </summary>
        private void RewriteAVIInfo()
        {
            // キャプチャした元のAVIファイルの情報を入手
            byte[] baseByte = new byte[4];

            // The capture file is patched in place before ffmpeg reads it, so the converter sees a
            // duration that matches the frames actually stored. Any failure inside is swallowed,
            // and conversion then proceeds on the unpatched file.
            using (FileStream fs = new FileStream(this._captureFilePath, FileMode.Open, FileAccess.ReadWrite))
            {
                // The try sits inside the using block, so the file is closed even when a read or
                // the arithmetic below fails.
                try
                {
                    // フレーム数の取得
                    fs.Seek(140, SeekOrigin.Begin);
                    fs.Read(baseByte, 0, 4);
                    // The frame count at offset 140 is the one the code treats as the real number
                    // of stored frames.
                    uint baseFrameCount = BitConverter.ToUInt32(baseByte, 0);

                    // ヘッダーの総フレーム数の取得
                    fs.Seek(48, SeekOrigin.Begin);
                    fs.Read(baseByte, 0, 4);
                    // The header total is read before it is overwritten on the next lines, because
                    // the timing correction needs the old value.
                    uint headerTotalFrameCount = BitConverter.ToUInt32(baseByte, 0);

                    // ヘッダーの総フレーム数を実際のフレーム数に編集
                    fs.Seek(48, SeekOrigin.Begin);
                    // From here on the header total equals the stored frame count; if anything
                    // below fails, this change stays in the file while the timing fields keep
                    // their old values.
                    fs.Write(BitConverter.GetBytes(baseFrameCount), 0, 4);

                    // 1フレームあたりの時間(u秒)の取得
                    fs.Seek(32, SeekOrigin.Begin);
                    fs.Read(baseByte, 0, 4);
                    uint baseFrameUTime = BitConverter.ToUInt32(baseByte, 0);

                    // 1フレームあたりの時間を補正
                    decimal afterConvertFrameUTimeDecimal = baseFrameUTime * ((decimal)headerTotalFrameCount / baseFrameCount);
                    // With a header total of 300, 250 stored frames and 66,666 µs per frame, the
                    // new value is 66,666 × 300 / 250 = 79,999.2, truncated to 79,999, so 250
                    // frames still last about 20 seconds. A stored count of 0 throws on the
                    // division and the catch leaves the rest unpatched.
                    uint afterConvertFrameUTime = Decimal.ToUInt32(afterConvertFrameUTimeDecimal);

                    // 1フレームあたりの時間(u秒)
                    fs.Seek(32, SeekOrigin.Begin);
                    fs.Write(BitConverter.GetBytes(afterConvertFrameUTime), 0, 4);

                    // 動画ストリームのタイムスケール
                    fs.Seek(128, SeekOrigin.Begin);
                    // The stream header's scale receives the same corrected microsecond value that
                    // was written into the main header at offset 32.
                    fs.Write(BitConverter.GetBytes(afterConvertFrameUTime), 0, 4);

                    // 動画ストリームのレート
                    fs.Seek(132, SeekOrigin.Begin);
                    // The stream rate is fixed at 1000000 so that rate / scale equals one frame
                    // per afterConvertFrameUTime microseconds. This keeps the stream header
                    // consistent with the per-frame time written at offset 32.
                    fs.Write(BitConverter.GetBytes(1000000), 0, 4);

                    fs.Close();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 範囲情報の更新
        /// </summary>
        private void SetSizeInfo()
        {
            // This overload throws a FormatException if any box is empty or non-numeric, so it is
            // called only after OnCaptureFormRectUpdate has filled all four.
            this.SetSizeInfo(Convert.ToInt32(this.txtLeft.Text), Convert.ToInt32(this.txtTop.Text), Convert.ToInt32(this.txtRight.Text), Convert.ToInt32(this.txtBottom.Text));
        }

        /// <summary>
        /// 範囲情報の更新
        /// </summary>
        /// <param name="left">左端</param>
        /// <param name="top">上端</param>
        /// <param name="right">右端</param>
        /// <param name="bottom">下端</param>
        private void SetSizeInfo(int left, int top, int right, int bottom)
        {
            // The label shows width and height only, for example 320×240 for the edges 100, 50,
            // 420 and 290.
            this.lblSizeInfo.Text = string.Format(SIZEINFO_FORMAT, right - left, bottom - top);
        }

        /// <summary>
        /// 録画時間の更新
        /// </summary>
        /// <param name="hours">時</param>
        /// <param name="minutes">分</param>
        /// <param name="seconds">秒</param>
        private void SetTimeInfo(int hours, int minutes, int seconds)
        {
            // TimeSpan.ToString formats as hh:mm:ss, so 0 hours, 1 minute and 5 seconds read
            // 00:01:05.
            this.lblTimeInfo.Text = string.Format("録画時間 {0}", new TimeSpan(hours, minutes, seconds).ToString());
        }

        /// <summary>
        /// プリセットの読み込み
        /// </summary>
        private void LoadPreset()
        {
            // 設定ファイルの読み込み
            if (this._presetXmlDoc == null)
            {
                // The null check makes loading happen once, so a second call does not add the
                // preset names to the combo again.
                this._presetXmlDoc = new XmlDocument();
                // preset.xml must sit beside the executable; XmlDocument.Load throws if it is
                // missing or malformed.
                this._presetXmlDoc.Load(
                    Path.GetDirectoryName(Application.ExecutablePath) + @"\preset.xml");

                // プリセットリストに追加
                XmlNodeList nodeList = this._presetXmlDoc.SelectNodes("/presets/preset/name");
                List<string> presetItems = new List<string>();
                // Names are added in document order; two presets with the same name both appear,
                // but GetSelectedPreset always returns the first one, since SelectSingleNode picks
                // the first match.
                foreach (XmlNode nameNode in nodeList)
                {
                    presetItems.Add(nameNode.InnerText);
                }

                this.cbPreset.Items.AddRange(presetItems.ToArray());
            }
        }

        /// <summary>
        /// プリセット情報更新
        /// </summary>
        private void RefreshPresetInfo()
        {
            // プリセットを選択
            XmlNode selectedNode = this.GetSelectedPreset();

            if (selectedNode != null)
            {
                string format = selectedNode.SelectSingleNode("convert/format").InnerText;
                // The format is not lower-cased here, so a preset written as "MP3" shows the video
                // labels, while StartCapture, which lower-cases, records it as audio-only.
                bool isAudioCaptureOnly = this.IsAudioCaptureOnlyFormat(format);

                // Every preset, mp3 ones included, needs width and height nodes even if empty,
                // because a missing node makes InnerText throw a NullReferenceException here.
                string widthXML = selectedNode.SelectSingleNode("convert/width").InnerText;
                string heightXML = selectedNode.SelectSingleNode("convert/height").InnerText;

                // 情報更新
                this.lblSize_Convert.Text = "サイズ：" + (!isAudioCaptureOnly && !string.IsNullOrEmpty(widthXML) && !string.IsNullOrEmpty(heightXML) ? widthXML + "x" + heightXML : "-");

                // For audio-only presets the video labels show "-" and their nodes are not read,
                // so those presets may omit frameRate and videoBitRate.
                this.lblFrameRate_Convert.Text = "動画ﾌﾚｰﾑﾚｰﾄ：" + (!isAudioCaptureOnly ? selectedNode.SelectSingleNode("convert/frameRate").InnerText + "fps" : "-");
                this.lblVideoBitRate_Convert.Text = "動画ﾋﾞｯﾄﾚｰﾄ：" + (!isAudioCaptureOnly ? selectedNode.SelectSingleNode("convert/videoBitRate").InnerText + "kbps" : "-");
                // The audio labels are filled for every preset, so every preset needs
                // samplingFrequency and audioBitRate nodes.
                this.lblSamplingFrequency_Convert.Text = "音声ｻﾝﾌﾟﾘﾝｸﾞﾚｰﾄ：" + selectedNode.SelectSingleNode("convert/samplingFrequency").InnerText + "Hz";
                this.lblAudioBitRate_Convert.Text = "音声ﾋﾞｯﾄﾚｰﾄ：" + selectedNode.SelectSingleNode("convert/audioBitRate").InnerText + "kbps";
            }
        }

        /// <summary>
        /// プリセットを選択
        /// </summary>
        /// <returns>プリセット</returns>
        private XmlNode GetSelectedPreset()
        {
            // An index of −1 means no item is selected, and null then tells callers that there is
            // no preset.
            if (this.cbPreset.SelectedIndex >= 0)
            {
                // The combo holds the preset names as strings, so ToString returns the name used
                // in the XPath lookup.
                string presetName = this.cbPreset.SelectedItem.ToString();
                // The preset name is inserted directly into the XPath, so a name containing a
                // double quote breaks the query.
                return this._presetXmlDoc.SelectSingleNode(string.Format("/presets/preset[name/text()=\"{0}\"]", presetName));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// オーディオのキャプチャのみか判断
        /// </summary>
        /// <param name="format">フォーマット名</param>
        /// <returns>true:音声のみ false:映像付き</returns>
        private bool IsAudioCaptureOnlyFormat(string format)
        {
            // Only the exact lowercase "mp3" means audio-only. Callers lower-case the format
            // before calling, except RefreshPresetInfo.
            return format.Equals("mp3");
        }

        /// <summary>
        /// キャプチャの座標の設定が済んだかどうか
        /// </summary>
        /// <returns>結果</returns>
        private bool IsCaptureSizeSetup()
        {
            // Only emptiness is checked; the numbers themselves are validated later in
            // StartCapture.
            return !string.IsNullOrEmpty(this.txtLeft.Text) && !string.IsNullOrEmpty(this.txtTop.Text) && !string.IsNullOrEmpty(this.txtRight.Text) && !string.IsNullOrEmpty(this.txtBottom.Text);
        }

        /// <summary>
        /// 指定フィールド名の画像を取得する
        /// </summary>
        /// <param name="fieldName">フィールド名</param>
        /// <returns>画像</returns>
        public Image GetBitmap(string fieldName)
        {
            // Reflection reads a field by name, ignoring case and visibility; an unknown name
            // raises MissingFieldException, a field that is not a Bitmap fails the cast, and a
            // null field returns null.
            return (Bitmap)this.GetType().InvokeMember(
                fieldName,
                System.Reflection.BindingFlags.IgnoreCase
                | System.Reflection.BindingFlags.Instance
                | System.Reflection.BindingFlags.NonPublic
                | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.GetField,
                null,
                this,
                null);
        }

        /// <summary>
        /// グループボックス内のコントロールの使用可否を変更
        /// </summary>
        /// <param name="enabled">使用可否</param>
        private void ChangeGroupBoxEnabled(bool enabled)
        {
            // The panel holds the range button, the preset combo, the Start button and the preset
            // labels, so they all follow this single Enabled value.
            this.pnlCaptureRange.Enabled = enabled;
        }

        /// <summary>
        /// メッセージボックスにメッセージを表示する
        /// </summary>
        /// <param name="msg">表示するテキスト</param>
        private void ShowMessage(string msg)
        {
            // Invoke is synchronous, so a pool-thread caller such as ConvertProcess_Exited waits
            // here until the user closes the message box.
            if (this.InvokeRequired)
            {
                this.Invoke(new ShowMessageCallback(this.ShowMessage), msg);
            }
            else
            {
                MessageBox.Show(this, msg, MESSAGE_CAPTION);
            }
        }

        /// <summary>
        /// シーケンシャルな操作が必要なメッセージを表示する
        /// </summary>
        /// <param name="msg">表示するテキスト</param>
        /// <returns>選択結果</returns>
        private DialogResult ShowConfirmMessage(string msg)
        {
            // Invoke returns the dialog result as an object, which is cast back to DialogResult
            // for the calling thread.
            if (this.InvokeRequired)
            {
                return (DialogResult)this.Invoke(new ShowConfirmMessageCallback(this.ShowConfirmMessage), msg);
            }
            else
            {
                return MessageBox.Show(this, msg, MESSAGE_CAPTION, MessageBoxButtons.YesNo);
            }
        }

        /// <summary>
        /// コントロールの状態を変更する
        /// </summary>
        /// <param name="status">状態</param>
        private void ChangeEnable(EnableStatus status)
        {
            // Calls from ConvertProcess_Exited arrive on a pool thread and are rerouted to the UI
            // thread by the same method with the same status.
            if (this.InvokeRequired)
            {
                this.Invoke(new ChangeEnableCallback(this.ChangeEnable), status);
            }
            else
            {
                switch (status)
                {
                    case EnableStatus.Normal:
                        // The capture window is hidden only in the Capture state and shown again
                        // in Normal and Convert.
                        this.VisibleChangeCaptureForm(true);
                        // Normal also re-enables the whole form, undoing the Convert state, which
                        // disables only this.Enabled.
                        this.Enabled = true;

                        this.ChangeGroupBoxEnabled(true);
                        this.cbPreset.Enabled = true;
                        // Start is enabled as soon as all four coordinates are filled, even when
                        // no preset is selected. StartCapture checks the preset itself.
                        this.btnStart.Enabled = this.IsCaptureSizeSetup();
                        if (this.IsCaptureSizeSetup())
                        {
                            XmlNode selectedPreset = this.GetSelectedPreset();
                            if (selectedPreset != null)
                            {
                                // A preset without a target node makes this throw, and
                                // Normal-state setup is then left unfinished.
                                string target = selectedPreset.SelectSingleNode("target").InnerText.ToLower();
                                // The target is lower-cased, so "iPod" and "IPOD" both enable only
                                // the iTunes checkbox, and "walkman" enables only the device
                                // checkbox.
                                switch (target)
                                {
                                    case @"ipod":
                                        this.chkRegistiTunes.Enabled = true;
                                        this.chkSaveWalker.Enabled = false;
                                        break;
                                    case @"walkman":
                                        this.chkRegistiTunes.Enabled = false;
                                        this.chkSaveWalker.Enabled = true;
                                        break;
                                    case @"mp3":
                                        // iTunesか新MTPに転送することはできるが
                                        // どちらにも転送しない手段の実装が面倒なのでiTunes転送のみしか出来ない設定にしておく
                                        this.chkRegistiTunes.Enabled = true;
                                        this.chkSaveWalker.Enabled = false;
                                        break;
                                    // An unknown target enables both checkboxes; btnStart_Click
                                    // then refuses a start when both are checked.
                                    default:
                                        this.chkRegistiTunes.Enabled = true;
                                        this.chkSaveWalker.Enabled = true;
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // Without a full rectangle neither destination is offered, matching
                            // the disabled Start button.
                            this.chkRegistiTunes.Enabled = false;
                            this.chkSaveWalker.Enabled = false;
                        }

                        // The stop button is enabled only in the Capture state, so outside a
                        // recording Complete cannot be called through it.
                        this.btnEnd.Enabled = false;
                        this.btnShowSupport.Enabled = true;

                        this.lblSizeInfo.Enabled = true;
                        this.lblTimeInfo.Enabled = true;

                        break;
                    case EnableStatus.Capture:
                        // During capture everything except the stop button and the elapsed-time
                        // label is disabled, which also locks the preset for btnEnd_Click.
                        this.VisibleChangeCaptureForm(false);
                        this.Enabled = true;

                        this.ChangeGroupBoxEnabled(false);
                        this.cbPreset.Enabled = false;
                        this.btnStart.Enabled = false;
                        this.chkRegistiTunes.Enabled = false;
                        this.chkSaveWalker.Enabled = false;
                        // This is the only way out of the Capture state besides captureEndTimer,
                        // since FormClosing refuses to close while recording.
                        this.btnEnd.Enabled = true;
                        this.btnShowSupport.Enabled = false;

                        this.lblSizeInfo.Enabled = false;
                        this.lblTimeInfo.Enabled = true;

                        break;
                    case EnableStatus.Convert:
                        // Only the form's own Enabled flag changes here, so child controls keep
                        // their Capture settings until Normal resets them.
                        this.VisibleChangeCaptureForm(true);
                        // The whole form is disabled during conversion and re-enabled only through
                        // the Normal state set by the Exited handler or the error path.
                        this.Enabled = false;
                        break;
                }
            }
        }

        /// <summary>
        /// キャプチャーダイアログを表示する
        /// </summary>
        /// <param name="width">幅</param>
        /// <param name="height">高さ</param>
        private void ShowCaptureForm(int? width, int? height)
        {
            // The capture window is static, so all main-form instances share a single instance. A
            // disposed window is recreated on the next request.
            if (_frmCapture == null || _frmCapture.IsDisposed)
            {
                // A new window is created when none exists yet or the user has closed the previous
                // one.
                _frmCapture = new CaptureForm();
                _frmCapture.ShowInTaskbar = false;
                // The rectangle handler is attached only when the window is created, so later
                // calls do not subscribe the same handler twice.
                _frmCapture.OnRectUpdate += new CaptureForm.RectUpdateHandler(this.OnCaptureFormRectUpdate);
                _frmCapture.Show();
            }

            if (width.HasValue && height.HasValue)
            {
                // The requested size replaces the window size even when the window already
                // existed.
                _frmCapture.Size = new Size(width.Value, height.Value);
            }

            // After the window appears or is resized, the enable state is recomputed, since a
            // rectangle may just have arrived in the coordinate boxes.
            this.ChangeEnable(EnableStatus.Normal);
        }

        /// <summary>
        /// キャプチャダイアログの表示状態を変更する
        /// </summary>
        /// <param name="visible">表示状態</param>
        private void VisibleChangeCaptureForm(bool visible)
        {
            // Before the window is first created, or after the user has closed it, this does
            // nothing.
            if (_frmCapture != null && !_frmCapture.IsDisposed)
            {
                _frmCapture.Visible = visible;
            }
        }

        /// <summary>
        /// Walkmanが記憶メディアとして接続されているドライブをすべて見て、各フォルダ内にMP_ROOTフォルダとVIDEOフォルダがあるかチェックする
        /// ありならVIDEOパスを返却
        /// </summary>
        /// <returns>Walkman内のVIDEO絶対パス<br />
        /// 空文字は存在しなかった場合</returns>
        private string GetWalkerVideoDirectoryPath()
        {
            // コンピュータで使用可能な論理ドライブのドライブパスを格納した文字列配列を返す
            string[] allDrives = Directory.GetLogicalDrives();

            // Drive roots come back as strings such as "E:\", so concatenation gives "E:\MP_ROOT"
            // and "E:\VIDEO", and the first drive in the list that has both folders wins.
            foreach (string drivePath in allDrives)
            {
                // Walkmanが記憶メディアとして接続されていないとここのtrueが通らず、最終的にreturn string.Emptyまで期待通り行く
                if (Directory.Exists(drivePath + WALKER_MP_ROOT_DIR_NAME) && Directory.Exists(drivePath + WALKER_VIDEO_DIR_NAME))
                {
                    // The path has no trailing separator; callers append "\convert_..."
                    // themselves.
                    return drivePath + WALKER_VIDEO_DIR_NAME;
                }
            }

            // The empty string is the not-found signal that both callers test with IsNullOrEmpty.
            return string.Empty;
        }

        /// <summary>
        /// 日本語を含んでいるかどうか
        /// </summary>
        /// <param name="str">文字列</param>
        /// <returns>結果</returns>
        private bool IsIncludeZenkaku(string str)
        {
            // 半角で、バイト数と長さが同じかどうか
            byte[] stringByte = System.Text.Encoding.GetEncoding("Shift_JIS").GetBytes(str);
            // Each single-byte character maps to one byte. For example, "C:\a" gives 4 bytes for 4
            // characters, while one double-byte character adds an extra byte and makes this true.
            return !(stringByte.Length == str.Length);
        }

        /// <summary>
        /// OSの種類を取得する
        /// </summary>
        /// <returns>OSの種類</returns>
        private int GetOSVersion()
        {
            // OS取得用OperatingSystemクラスへ
            OperatingSystem os = Environment.OSVersion;

            // 戻り値格納用の変数
            int os_version = OS_OTHERS;

            // Windows系のバージョン情報を表示する
            PlatformID pId = os.Platform;

            // A platform other than Win32NT stays OS_OTHERS.
            if (pId != PlatformID.Win32NT)
            {
                // 処理なし
            }
            else if (os.Version.Major == 6)
            {
                // Only major version 6 is mapped: minor 0 gives WINDOWS_VISTA, and minor 1 or any
                // higher minor such as 2 or 3 gives WINDOWS_7. Any other major version, lower or
                // higher, leaves OS_OTHERS, so MainForm_Load does not request elevation.
                switch (os.Version.Minor)
                {
                    case 0:
                        os_version = WINDOWS_VISTA;
                        break;
                    case 1:
                    default:
                        os_version = WINDOWS_7;
                        break;
                }
            }

            return os_version;
        }

        #endregion

        #region デザイナで作成した部分
        #region フィールド

        /// <summary>
        /// 左座標
        /// </summary>
        private TextBox txtLeft = new TextBox();

        /// <summary>
        /// 上座標
        /// </summary>
        private TextBox txtTop = new TextBox();

        /// <summary>
        /// 右座標
        /// </summary>
        private TextBox txtRight = new TextBox();

        /// <summary>
        /// 下座標
        /// </summary>
        private TextBox txtBottom = new TextBox();
        #endregion

        #region フォーム要素

        /// <summary>
        /// プリセット選択
        /// </summary>
        private ComboBox cbPreset;

        /// <summary>
        /// タイマー
        /// </summary>
        private System.Windows.Forms.Timer timer;

        /// <summary>
        /// 自動終了用のタイマー
        /// </summary>
        private System.Windows.Forms.Timer captureEndTimer;

        /// <summary>
        /// 範囲情報
        /// </summary>
        private Label lblSizeInfo;

        /// <summary>
        /// 時間情報
        /// </summary>
        private Label lblTimeInfo;

        /// <summary>
        /// コンポーネントコンテナ
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// キャプチャ範囲指定ボタン
        /// </summary>
        private Button btnShowCaptureForm;

        /// <summary>
        /// キャプチャ範囲指定グループ
        /// </summary>
        private Panel pnlCaptureRange;

        /// <summary>
        /// キャプチャ範囲指定のテキスト
        /// </summary>
        private Label label4;

        /// <summary>
        /// キャプチャ範囲指定のテキスト
        /// </summary>
        private Label label1;

        /// <summary>
        /// ビデオ圧縮方式
        /// </summary>
        private TextBox txtVideoCompressorFilter_Capture;

        /// <summary>
        /// 音声ﾋﾞｯﾄﾚｰﾄ
        /// </summary>
        private Label lblAudioBitRate_Convert;

        /// <summary>
        /// 音声ｻﾝﾌﾟﾘﾝｸﾞﾚｰﾄ
        /// </summary>
        private Label lblSamplingFrequency_Convert;

        /// <summary>
        /// サイズ
        /// </summary>
        private Label lblSize_Convert;

        /// <summary>
        /// 動画ﾋﾞｯﾄﾚｰﾄ
        /// </summary>
        private Label lblVideoBitRate_Convert;

        /// <summary>
        /// 動画ﾌﾚｰﾑﾚｰﾄ
        /// </summary>
        private Label lblFrameRate_Convert;

        /// <summary>
        /// キャプチャ開始ボタン
        /// </summary>
        private Button btnStart;

        /// <summary>
        /// ブラウザでサポートのページを開く
        /// </summary>
        private Button btnShowSupport;

        /// <summary>
        /// キャプチャ終了ボタン
        /// </summary>
        private Button btnEnd;

        /// <summary>
        /// チェックボックス
        /// </summary>
        private CheckBox chkSaveWalker;

        /// <summary>
        /// チェックボックス
        /// </summary>
        private CheckBox chkRegistiTunes;

        /// <summary>
        /// 矢印
        /// </summary>
        private Label label5;

        /// <summary>
        /// 矢印
        /// </summary>
        private Label label2;
        #endregion

        #region フォーム構築

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップする
        /// </summary>
        /// <param name="disposing">マネージリソースを破棄する場合はtrue</param>
        protected override void Dispose(bool disposing)
        {
            // The components container owns both timers, so disposing it here also stops and
            // releases them.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// フォームのコントロールを初期化する
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cbPreset = new System.Windows.Forms.ComboBox();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.captureEndTimer = new System.Windows.Forms.Timer(this.components);
            this.lblSizeInfo = new System.Windows.Forms.Label();
            this.lblTimeInfo = new System.Windows.Forms.Label();
            this.btnShowCaptureForm = new System.Windows.Forms.Button();
            this.pnlCaptureRange = new System.Windows.Forms.Panel();
            this.btnStart = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.txtVideoCompressorFilter_Capture = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblAudioBitRate_Convert = new System.Windows.Forms.Label();
            this.lblFrameRate_Convert = new System.Windows.Forms.Label();
            this.lblSamplingFrequency_Convert = new System.Windows.Forms.Label();
            this.lblVideoBitRate_Convert = new System.Windows.Forms.Label();
            this.lblSize_Convert = new System.Windows.Forms.Label();
            this.btnShowSupport = new System.Windows.Forms.Button();
            this.btnEnd = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.chkSaveWalker = new System.Windows.Forms.CheckBox();
            this.chkRegistiTunes = new System.Windows.Forms.CheckBox();
            this.pnlCaptureRange.SuspendLayout();
            this.SuspendLayout();

            // cbPreset
            this.cbPreset.DataBindings.Add(new System.Windows.Forms.Binding("Text", Properties.Settings.Default, "SelectedPreset", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbPreset.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPreset.FormattingEnabled = true;
            this.cbPreset.Location = new System.Drawing.Point(8, 100);
            this.cbPreset.Name = "cbPreset";
            this.cbPreset.Size = new System.Drawing.Size(268, 20);
            this.cbPreset.TabIndex = 2;
            this.cbPreset.Text = Properties.Settings.Default.SelectedPreset;
            this.cbPreset.SelectedValueChanged += new System.EventHandler(this.cbPreset_SelectedValueChanged);

            // timer
            this.timer.Interval = 1000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);

            // captureEndTimer
            this.captureEndTimer.Tick += new System.EventHandler(this.captureEndTimer_Tick);

            // lblSizeInfo
            this.lblSizeInfo.AutoSize = true;
            this.lblSizeInfo.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblSizeInfo.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblSizeInfo.Location = new System.Drawing.Point(100, 44);
            this.lblSizeInfo.Name = "lblSizeInfo";
            this.lblSizeInfo.Size = new System.Drawing.Size(103, 12);
            this.lblSizeInfo.TabIndex = 22;
            this.lblSizeInfo.Text = "幅×高さ：200×240";

            // lblTimeInfo
            this.lblTimeInfo.AutoSize = true;
            this.lblTimeInfo.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTimeInfo.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTimeInfo.Location = new System.Drawing.Point(176, 356);
            this.lblTimeInfo.Name = "lblTimeInfo";
            this.lblTimeInfo.Size = new System.Drawing.Size(53, 12);
            this.lblTimeInfo.TabIndex = 38;
            this.lblTimeInfo.Text = "録画時間";

            // btnShowCaptureForm
            this.btnShowCaptureForm.Location = new System.Drawing.Point(8, 12);
            this.btnShowCaptureForm.Name = "btnShowCaptureForm";
            this.btnShowCaptureForm.Size = new System.Drawing.Size(268, 25);
            this.btnShowCaptureForm.TabIndex = 48;
            this.btnShowCaptureForm.Text = "①録画範囲を指定する";
            this.btnShowCaptureForm.UseVisualStyleBackColor = true;
            this.btnShowCaptureForm.Click += new System.EventHandler(this.btnShowCaptureForm_Click);

            // pnlCaptureRange
            this.pnlCaptureRange.Controls.Add(this.btnStart);
            this.pnlCaptureRange.Controls.Add(this.label5);
            this.pnlCaptureRange.Controls.Add(this.txtVideoCompressorFilter_Capture);
            this.pnlCaptureRange.Controls.Add(this.label4);
            this.pnlCaptureRange.Controls.Add(this.label1);
            this.pnlCaptureRange.Controls.Add(this.btnShowCaptureForm);
            this.pnlCaptureRange.Controls.Add(this.cbPreset);
            this.pnlCaptureRange.Controls.Add(this.lblAudioBitRate_Convert);
            this.pnlCaptureRange.Controls.Add(this.lblSizeInfo);
            this.pnlCaptureRange.Controls.Add(this.lblFrameRate_Convert);
            this.pnlCaptureRange.Controls.Add(this.lblSamplingFrequency_Convert);
            this.pnlCaptureRange.Controls.Add(this.lblVideoBitRate_Convert);
            this.pnlCaptureRange.Controls.Add(this.lblSize_Convert);
            this.pnlCaptureRange.Location = new System.Drawing.Point(0, 0);
            this.pnlCaptureRange.Name = "pnlCaptureRange";
            this.pnlCaptureRange.Size = new System.Drawing.Size(281, 292);
            this.pnlCaptureRange.TabIndex = 49;

            // btnStart
            this.btnStart.Location = new System.Drawing.Point(7, 229);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(268, 25);
            this.btnStart.TabIndex = 67;
            this.btnStart.Text = "③録画を開始する";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);

            // label5
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label5.Location = new System.Drawing.Point(136, 208);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(24, 16);
            this.label5.TabIndex = 65;
            this.label5.Text = "▼";

            // txtVideoCompressorFilter_Capture
            this.txtVideoCompressorFilter_Capture.DataBindings.Add(new System.Windows.Forms.Binding("Text", Properties.Settings.Default, "VideoCompressorFilterName", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.txtVideoCompressorFilter_Capture.Location = new System.Drawing.Point(8, 128);
            this.txtVideoCompressorFilter_Capture.Name = "txtVideoCompressorFilter_Capture";
            this.txtVideoCompressorFilter_Capture.ReadOnly = true;
            this.txtVideoCompressorFilter_Capture.Size = new System.Drawing.Size(22, 19);
            this.txtVideoCompressorFilter_Capture.TabIndex = 64;
            this.txtVideoCompressorFilter_Capture.TabStop = false;
            this.txtVideoCompressorFilter_Capture.Text = Properties.Settings.Default.VideoCompressorFilterName;
            this.txtVideoCompressorFilter_Capture.Visible = false;

            // label4
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label4.Location = new System.Drawing.Point(100, 84);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(93, 12);
            this.label4.TabIndex = 50;
            this.label4.Text = "②画質を選択する";

            // label1
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label1.Location = new System.Drawing.Point(132, 64);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(24, 16);
            this.label1.TabIndex = 49;
            this.label1.Text = "▼";

            // lblAudioBitRate_Convert
            this.lblAudioBitRate_Convert.AutoSize = true;
            this.lblAudioBitRate_Convert.Location = new System.Drawing.Point(72, 192);
            this.lblAudioBitRate_Convert.Name = "lblAudioBitRate_Convert";
            this.lblAudioBitRate_Convert.Size = new System.Drawing.Size(83, 12);
            this.lblAudioBitRate_Convert.TabIndex = 50;
            this.lblAudioBitRate_Convert.Text = "音声ﾋﾞｯﾄﾚｰﾄ：-";

            // lblFrameRate_Convert
            this.lblFrameRate_Convert.AutoSize = true;
            this.lblFrameRate_Convert.Location = new System.Drawing.Point(72, 144);
            this.lblFrameRate_Convert.Name = "lblFrameRate_Convert";
            this.lblFrameRate_Convert.Size = new System.Drawing.Size(92, 12);
            this.lblFrameRate_Convert.TabIndex = 47;
            this.lblFrameRate_Convert.Text = "動画ﾌﾚｰﾑﾚｰﾄ：-";

            // lblSamplingFrequency_Convert
            this.lblSamplingFrequency_Convert.AutoSize = true;
            this.lblSamplingFrequency_Convert.Location = new System.Drawing.Point(64, 176);
            this.lblSamplingFrequency_Convert.Name = "lblSamplingFrequency_Convert";
            this.lblSamplingFrequency_Convert.Size = new System.Drawing.Size(109, 12);
            this.lblSamplingFrequency_Convert.TabIndex = 49;
            this.lblSamplingFrequency_Convert.Text = "音声ｻﾝﾌﾟﾘﾝｸﾞﾚｰﾄ：-";

            // lblVideoBitRate_Convert
            this.lblVideoBitRate_Convert.AutoSize = true;
            this.lblVideoBitRate_Convert.Location = new System.Drawing.Point(76, 160);
            this.lblVideoBitRate_Convert.Name = "lblVideoBitRate_Convert";
            this.lblVideoBitRate_Convert.Size = new System.Drawing.Size(83, 12);
            this.lblVideoBitRate_Convert.TabIndex = 48;
            this.lblVideoBitRate_Convert.Text = "動画ﾋﾞｯﾄﾚｰﾄ：-";

            // lblSize_Convert
            this.lblSize_Convert.AutoSize = true;
            this.lblSize_Convert.Location = new System.Drawing.Point(104, 128);
            this.lblSize_Convert.Name = "lblSize_Convert";
            this.lblSize_Convert.Size = new System.Drawing.Size(46, 12);
            this.lblSize_Convert.TabIndex = 46;
            this.lblSize_Convert.Text = "サイズ：-";

            // btnShowSupport
            this.btnShowSupport.Location = new System.Drawing.Point(0, 352);
            this.btnShowSupport.Name = "btnShowSupport";
            this.btnShowSupport.Size = new System.Drawing.Size(77, 20);
            this.btnShowSupport.TabIndex = 52;
            this.btnShowSupport.Text = "info.";
            this.btnShowSupport.UseVisualStyleBackColor = true;
            this.btnShowSupport.Click += new System.EventHandler(this.btnShowSupport_Click);

            // btnEnd
            this.btnEnd.Location = new System.Drawing.Point(7, 320);
            this.btnEnd.Name = "btnEnd";
            this.btnEnd.Size = new System.Drawing.Size(268, 25);
            this.btnEnd.TabIndex = 68;
            this.btnEnd.Text = "⑤録画を停止する";
            this.btnEnd.UseVisualStyleBackColor = true;
            this.btnEnd.Click += new System.EventHandler(this.btnEnd_Click);

            // label2
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label2.Location = new System.Drawing.Point(136, 298);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(24, 16);
            this.label2.TabIndex = 68;
            this.label2.Text = "▼";

            // chkSaveWalker
            this.chkSaveWalker.AutoSize = true;
            this.chkSaveWalker.Location = new System.Drawing.Point(16, 276);
            this.chkSaveWalker.Name = "chkSaveWalker";
            this.chkSaveWalker.Size = new System.Drawing.Size(167, 16);
            this.chkSaveWalker.TabIndex = 51;
            this.chkSaveWalker.Text = "録画後WALKMANに転送する";
            this.chkSaveWalker.UseVisualStyleBackColor = true;

            // chkRegistiTunes
            this.chkRegistiTunes.AutoSize = true;
            this.chkRegistiTunes.Location = new System.Drawing.Point(16, 260);
            this.chkRegistiTunes.Name = "chkRegistiTunes";
            this.chkRegistiTunes.Size = new System.Drawing.Size(146, 16);
            this.chkRegistiTunes.TabIndex = 50;
            this.chkRegistiTunes.Text = "録画後iTunesに転送する";
            this.chkRegistiTunes.UseVisualStyleBackColor = true;

            // MainForm
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(286, 378);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnEnd);
            this.Controls.Add(this.btnShowSupport);
            this.Controls.Add(this.chkSaveWalker);
            this.Controls.Add(this.chkRegistiTunes);
            this.Controls.Add(this.lblTimeInfo);
            this.Controls.Add(this.pnlCaptureRange);
            this.DataBindings.Add(new System.Windows.Forms.Binding("Location", Properties.Settings.Default, "DisplayPosition", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Location = Properties.Settings.Default.DisplayPosition;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.ShowIcon = false;
            this.Text = MESSAGE_CAPTION;
            this.TopMost = true;
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.pnlCaptureRange.ResumeLayout(false);
            this.pnlCaptureRange.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        #endregion
    }
}
