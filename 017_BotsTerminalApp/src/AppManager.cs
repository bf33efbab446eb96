/*
 * A single shared view model loads the firmware upgrade settings and the communication settings
 * from XML. It then scans the configured ports to find devices that can be upgraded and shows them
 * as a bindable list. Init must run first, because ScanModule reads both collections.
 * StartScanModule runs ScanModule on a background task. That scan expands every communication
 * setting into unique CommConfigs and drops modules that are stale. It probes each remaining port,
 * maps the reported version to a ModuleUpgradeSetting, builds the device class by reflection and
 * adds it. DicUpgradeModules and UpgradeModules are kept in step by key, and removing a module
 * also closes its registered details window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.ComponentModel;
using Bots.TestBench.Device.Base;
using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.Util.IO;
using System.IO;
using System.Reflection;
using Bots.Terminal.App.Models;
using Bots.TestBench.MVVM.Core.Extensions;
using System.Windows;
using Bots.TestBench.Util;
using Bots.Terminal.App.Properties;
using Bots.Terminal.App.Helper;
using Bots.TestBench.Device.Upgrade;
using Bots.Terminal.App.ViweModel;
using Bots.TestBench.Util.USBInstall;
using Bots.TestBench.Util.IO.Zip;
using Bots.TestBench.MVVM.Windows.Interfaces;
using Selbera.Tool;
using System.Threading;
using System.Collections.ObjectModel;
using Bots.TestBench.MVVM.Windows.Messages;
using Bots.TestBench.MVVM.Windows.Mvvm;
using System.Windows.Data;

namespace Bots.Terminal.App
{
    /// <summary>
    /// The class derives from SimpleViewModel, whose SetPropertyValue the property setters use to
    /// store values and raise change notifications. Its only instance comes from Instance.
    /// </summary>
    public class AppManager : SimpleViewModel
    {

        /// <summary>
        /// 线程同步
        /// </summary>
        static readonly object obj = new object();

        /// <summary>
        /// AppManager的唯一实例
        /// </summary>
        private static volatile AppManager instance;

        /// <summary>
        /// AppManager唯一实例的工厂方法
        /// </summary>
        public static AppManager Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from each building one.
                // The field is volatile so the finished reference is seen by other threads.
                if (instance == null)
                {
                    lock (obj)
                    {
                        if (instance == null)
                        {
                            instance = new AppManager();
                        }
                    }
                }
                return AppManager.instance;
            }
        }


        /// <summary>
        /// The constructor is private, so Instance is the only way to get an AppManager. Field
        /// initializers run here, including _Mgs, which reads the StatusMessage_OK resource from
        /// Application.Current, so the first access needs a running WPF application with that
        /// resource.
        /// </summary>
        private AppManager() { }

        /// <summary>
        /// AppManager.exe的路径
        /// </summary>
        private static string RootPath
        {
            get
            {
                // This is the folder of the executing assembly, not the working directory, so
                // settings resolve beside the executable wherever it is started from.
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
        }

        /// <summary>
        /// 通讯设置的路径
        /// </summary>
        private static string CommunicationSettingsPath
        {
            get
            {
                // The relative part uses a forward slash, and Path.Combine joins it onto RootPath
                // as it is; Windows file APIs accept either separator.
                return Path.Combine(RootPath, "Settings/CommunicationSettings.xml");
            }
        }

        /// <summary>
        /// 升级设置集合
        /// </summary>
        private ObservableCollection<ModuleUpgradeSetting> _ModuleUpgradeSettings = new ObservableCollection<ModuleUpgradeSetting>();

        /// <summary>
        /// 升级设置集合
        /// </summary>
        public ObservableCollection<ModuleUpgradeSetting> ModuleUpgradeSettings
        {
            get { return _ModuleUpgradeSettings; }
            set
            {
                this.SetPropertyValue(ref _ModuleUpgradeSettings, value, () => this.ModuleUpgradeSettings);
            }
        }

        /// <summary>
        /// 通讯设置集合
        /// </summary>
        private ObservableCollection<CommunicationSetting> _CommunicationSettings = new ObservableCollection<CommunicationSetting>();

        /// <summary>
        /// 通讯设置集合
        /// </summary>
        public ObservableCollection<CommunicationSetting> CommunicationSettings
        {
            get { return _CommunicationSettings; }
            set
            {
                this.SetPropertyValue(ref _CommunicationSettings, value, () => this.CommunicationSettings);
            }
        }

        /// <summary>
        /// One details view model is held per CommConfig key. RegisterUpgradeDetailsViewModel adds
        /// entries, CancellationUpgradeDetailsViewModel removes them, and RemoveUpgradeModules
        /// closes the window for a key when its module goes away.
        /// </summary>
        private Dictionary<string, ModuleUpgradeDetailsViewModel> DicUpgradeDetailsViewModel = new Dictionary<string, ModuleUpgradeDetailsViewModel>();

        /// <summary>
        /// 已升级模块集合
        /// </summary>
        private Dictionary<string, UpgradeModule> DicUpgradeModules = new Dictionary<string, UpgradeModule>();

        /// <summary>
        /// 已升级模块集合
        /// </summary>
        private ObservableCollection<UpgradeModule> _UpgradeModules = new ObservableCollection<UpgradeModule>();
        /// <summary>
        /// This is the list the UI binds to. DicUpgradeModules holds the same modules by CommConfig
        /// key, and both are edited together under a lock on the dictionary in AddUpgradeModules,
        /// RemoveUpgradeModules and ClearUpgradeModules.
        /// </summary>
        public ObservableCollection<UpgradeModule> UpgradeModules
        {
            get { return _UpgradeModules; }
            set
            {
                this.SetPropertyValue(ref _UpgradeModules, value, () => this.UpgradeModules);
            }
        }

        /// <summary>
        /// 状态栏消息
        /// </summary>
        private string _Mgs = Application.Current.FindResource("StatusMessage_OK").ToString();

        /// <summary>
        /// 状态栏消息
        /// </summary>
        public string Mgs
        {
            get { return _Mgs; }
            set
            {
                this.SetPropertyValue(ref _Mgs, value, () => this.Mgs);
            }
        }


        /// <summary>
        /// 正在扫描模块
        /// </summary>
        private bool _IsModuleScaning = false;

        /// <summary>
        /// 正在扫描模块
        /// </summary>
        public bool IsModuleScaning
        {
            get { return _IsModuleScaning; }
            set
            {
                this.SetPropertyValue(ref _IsModuleScaning, value, () => this.IsModuleScaning);
            }
        }

        /// <summary>
        /// 请求模块扫描停止
        /// </summary>
        private bool _RequestModuleScanStop = false;

        /// <summary>
        /// 请求模块扫描停止
        /// </summary>
        public bool RequestModuleScanStop
        {
            get { return _RequestModuleScanStop; }
            set
            {
                this.SetPropertyValue(ref _RequestModuleScanStop, value, () => this.RequestModuleScanStop);
            }
        }

        /// <summary>
        /// 模块扫描总数
        /// </summary>
        private int _ModuleScanCount = 0;

        /// <summary>
        /// 模块扫描总数
        /// </summary>
        public int ModuleScanCount
        {
            get { return _ModuleScanCount; }
            set
            {
                this.SetPropertyValue(ref _ModuleScanCount, value, () => this.ModuleScanCount);
            }
        }

        /// <summary>
        /// 模块扫描当前量
        /// </summary>
        private int _ModuleScanIndex = 0;

        /// <summary>
        /// 模块扫描当前量
        /// </summary>
        public int ModuleScanIndex
        {
            get { return _ModuleScanIndex; }
            set
            {
                this.SetPropertyValue(ref _ModuleScanIndex, value, () => this.ModuleScanIndex);
            }
        }

        /// <summary>
        /// 是否全部选择
        /// </summary>
        private bool _AllIsSelect = false;

        /// <summary>
        /// 是否全部选择
        /// </summary>
        public bool AllIsSelect
        {
            get { return _AllIsSelect; }
            set
            {
                // When SetPropertyValue reports a change, the new value is pushed to every module
                // now in UpgradeModules; modules added later keep their own ISelected.
                if (this.SetPropertyValue(ref _AllIsSelect, value, () => this.AllIsSelect))
                {
                    this.UpgradeModules.ForEach(module => { module.ISelected = value; });
                }
            }
        }

        /// <summary>
        /// StartScanModule starts a new scan only when this is null or has run to completion.
        /// </summary>
        private Task task_scanModule;

        /// <summary>
        /// 0 means no scan is running and 1 means one is. ScanModule sets it atomically on entry
        /// and resets it in its finally block.
        /// </summary>
        private int interLockedNumber = 0;

        private Semaphore upgradeSemaphore = new Semaphore(15, 15);

        /// <summary>
        /// 加载升级设置
        /// </summary>
        private void LoadUpdateModuleSettings()
        {
            //升级设置文件夹
            string settingsPath = Path.Combine(RootPath, "FirmwareProgram");

            //获得所有xml配置文件
            List<string> fileList = FileHelper.GetFiles(settingsPath, "UpgradeSetting*.xml");

            List<ModuleUpgradeSetting> moduleSettings = new List<ModuleUpgradeSetting>();
            // With no matching files, or a null list, nothing is added. Settings that are found
            // are appended to ModuleUpgradeSettings without clearing it first.
            if (fileList != null && fileList.Count > 0)
            {
                foreach (string file in fileList)
                {
                    moduleSettings.Add(UpgradeSetting.Load<ModuleUpgradeSetting>(file));
                }
            }

            if (moduleSettings.Count > 0)
            {
                // Priorities are sorted, then rewritten as 0-based positions. Stored priorities 5,
                // 2 and 9 become the order 2, 5, 9 and are saved back as 0, 1, 2. OrderBy is
                // stable, so equal priorities keep their file order.
                moduleSettings = moduleSettings.OrderBy(o => o.Priority).ToList();
                moduleSettings.ForEach(s =>
                {
                    s.GetModuleImage();
                    s.Priority = moduleSettings.IndexOf(s);
                    // The remote service is enabled exactly when the setting is not local.
                    s.SetRemoteServiceEnable(!s.IsLocal);
                    s.InitUpgradeFile();
                    // The interned string "LOCK" is the lock object, so WPF bindings can see
                    // ItemsSource changes made off the UI thread as long as that code locks the
                    // same literal.
                    BindingOperations.EnableCollectionSynchronization(s.ItemsSource, "LOCK");
                    this.ModuleUpgradeSettings.Add(s);
                });
            }
        }

        /// <summary>
        /// 加载通讯设置
        /// </summary>
        private void LoadCommunicationSettings()
        {
            //加载模块设置列表
            this.CommunicationSettings = XmlSerializeUtil.XmlDeserializeFromFile<ObservableCollection<CommunicationSetting>>(CommunicationSettingsPath, System.Text.Encoding.Unicode);

            // Priority is overwritten with the position in the file's order, whatever value the
            // XML held.
            this.CommunicationSettings.ForEach(c =>
            {
                c.Priority = this.CommunicationSettings.IndexOf(c);
            });
        }

        /// <summary>
        /// 扫描设备
        /// </summary>
        private void ScanModule()
        {
            // Exchange returns the old value. If another scan already set it to 1, this call
            // leaves at once. This happens before the try block, so the finally does not clear the
            // other scan's flag.
            if (Interlocked.Exchange(ref interLockedNumber, 1) == 1)
                return;

            Instance.Mgs = Application.Current.FindResource("StatusMessage_Scanning").ToString();
            // Progress shows 1 of 1 while the settings are counted; the real count replaces it
            // next.
            ModuleScanCount = 1;
            ModuleScanIndex = 1;

            List<Task> taskList = new List<Task>();

            try
            {
                #region 准备扫描
                //获得预扫描通讯信息集合
                ModuleScanCount = this.CommunicationSettings.Count();
                ModuleScanIndex = 0;

                // Keys remove duplicates. If two settings expand to a port with the same
                // ToCommConfigKey, the first CommConfig is kept and the port is probed once.
                Dictionary<string, CommConfig> dicCommConfigs = new Dictionary<string, CommConfig>();
                this.CommunicationSettings.ForEach(comm =>
                    {
                        // ModuleScanIndex advances once per communication setting while they are
                        // expanded. Five settings leave it at 5 of 5.
                        int result = ModuleScanIndex++;
                        List<CommConfig> CommConfigs = comm.ToCommConfigs();
                        if (CommConfigs != null && CommConfigs.Count > 0)
                        {
                            CommConfigs.ForEach(c =>
                            {
                                if (!dicCommConfigs.ContainsKey(c.ToCommConfigKey()))
                                {
                                    dicCommConfigs.Add(c.ToCommConfigKey(), c);
                                }
                            });
                        }
                    });
                List<CommConfig> commList = dicCommConfigs.Values.ToList();

                //获取已失效的模块重新进行扫描
                List<UpgradeModule> waitClearModules = this.UpgradeModules.AsParallel().Where(m => m.UpgradeDevice.IsUpgrading == false).ToList();
                if (waitClearModules == null)
                {
                    waitClearModules = new List<UpgradeModule>();
                }
                else if (waitClearModules.Count > 0)
                {
                    // Every listed module that is not upgrading is closed and removed, so its port
                    // gets probed again in this scan. Only modules in the middle of an upgrade
                    // survive into the next step.
                    waitClearModules.ForEach(m => 
                    {
                        m.UpgradeDevice.Close();
                        RemoveUpgradeModules(m);
                    });
                    waitClearModules.Clear();
                }
                //模块扫描任务
                List<string> commConfigKeys = commList.AsParallel().Select(comm => comm.ToCommConfigKey()).ToList();
                // Any module still listed whose key no longer matches a configured port is also
                // closed and removed, even if it is upgrading.
                DicUpgradeModules.AsParallel().ForAll(m =>
                {
                    if (!commConfigKeys.Contains(m.Key))
                    {
                        waitClearModules.Add(m.Value);
                    }
                });

                if (waitClearModules.Count > 0)
                {
                    waitClearModules.ForEach(m => 
                    {
                        m.UpgradeDevice.Close();
                        RemoveUpgradeModules(m);
                    });
                    waitClearModules.Clear();
                }

                // A stop request is checked between phases. Returning here still runs the finally
                // block, which resets the flag and the status text.
                if (this.RequestModuleScanStop) return;

                // Only ports without a listed module are probed. Since idle modules were just
                // removed, this in effect skips only ports whose device is still upgrading.
                commList = commList.AsParallel().Where(comm => !DicUpgradeModules.ContainsKey(comm.ToCommConfigKey())).ToList();
                #endregion

                #region  开始扫描

                if (commList.Count() > 0)
                {
                    if (this.RequestModuleScanStop) return;
                    //进度设置
                    ModuleScanCount = commList.Count();
                    ModuleScanIndex = 0;

                    //进行扫描
                    Semaphore semaphore = new Semaphore(10, 10);

                    //生成扫描任务列表
                    List<CommConfigScan> scanTasks = commList.Select(c => new CommConfigScan() { CommConfig = c, IsUsed = false, UsedSemaphore = new System.Threading.Semaphore(1, 1) }).ToList();

                    // Ports are probed one after another on the scan's background thread, not in
                    // parallel.
                    scanTasks.ForEach(o =>
                    {
                      
                        // Progress goes from 1 up to the number of ports left to probe.
                        ModuleScanIndex++;

                        // For USB ports, the driver state for the port's Vid and Pid is checked
                        // first. Task.WaitAll blocks the scan thread until the check finishes.
                        if (o.CommConfig is USBConfig)
                        {
                            //先检测服务设备的连接驱动
                            var task = USBInstallHelper.CheckStateAsync((o.CommConfig as USBConfig).Vid, (o.CommConfig as USBConfig).Pid);

                            Task.WaitAll(task);
                            var b = task.Result;
                            if (!b)
                            {

                                // The driver is installed only when driver.install sits in the
                                // base directory and C:/Temp/driver does not exist yet. The
                                // archive is extracted to C:/Temp and setup is run. If extraction
                                // returns false, nothing more happens and the probe goes on.
                                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "driver.install"))
                                {

                                    ZipHelper zipHelper = new ZipHelper();
                                    string temppath = "C:/Temp";
                                    if (!Directory.Exists(temppath))
                                        Directory.CreateDirectory(temppath);
                                    if (!Directory.Exists(temppath + "/driver"))
                                    {
                                        var b1 = zipHelper.Extract(AppDomain.CurrentDomain.BaseDirectory + "driver.install", "<DRIVER_ARCHIVE_PASSWORD>", temppath);

                                        if (b1)
                                        {
                                            Instance.Mgs = Application.Current.FindResource("StatusMessage_DeviceStart").ToString();

                                            {
                                                var setuptask = USBInstallHelper.SetupAsync();
                                                Task.WaitAll(setuptask);
                                            }

                                            // After setup completes, there is a fixed 10,000 ms
                                            // pause before the extracted files are deleted and the
                                            // port is probed.
                                            Thread.Sleep(10 * 1000);

                                            // Removes only the extracted driver folder; the rest
                                            // of the temp folder is left as it was.
                                            if (Directory.Exists(temppath + "/driver"))
                                                Directory.Delete(temppath + "/driver", true);

                                            Instance.Mgs = Application.Current.FindResource("StatusMessage_DeviceFinish").ToString();

                                        }
                                    }

                                }
                            }
                            else
                            {
                                LogClass.WriteLog("驱动设备已有，无需安装----");
                            }
                        }


                        // A port is skipped once a stop is requested, or once a device has claimed
                        // it and set IsUsed.
                        if (RequestModuleScanStop || o.IsUsed)
                            return;
                        string version = string.Empty;

                        try
                        {

                            // GetScanResult gives the device's version text.
                            // DeviceVerTypeToModule.Parse turns it into a module name, which is
                            // later compared with each setting's Name.
                            version = o.CommConfig.GetScanResult();
                            string moduleName = DeviceVerTypeToModule.Parse(version);
                            // For any name other than PELVELIN, an Ethernet port, or a serial
                            // port other than COM1 at 4800 baud, is listed under DPSEX.
                            if (!string.IsNullOrEmpty(moduleName) && moduleName.ToUpper() != "PELVELIN")
                            {
                                // Worked cases for a name that is not PELVELIN: any Ethernet port
                                // becomes DPSEX; COM3 at 4800 becomes DPSEX; COM1 at 4800 and COM3
                                // at 9600 keep the parsed name.
                                if (o.CommConfig is EthernetConfig || ((o.CommConfig is SerialPortConfig) && (o.CommConfig as SerialPortConfig).SPName.ToUpper() != "COM1" && (o.CommConfig as SerialPortConfig).Bauds == 4800))
                                    moduleName = "DPSEX";
                            }

                            // A return inside this lambda only moves on to the next setting; it
                            // does not end the port's probe.
                            ModuleUpgradeSettings.ForEach(module =>
                            {
                                if (RequestModuleScanStop) return;
                                //不同模块需要创建不同的升级对象
                                if (moduleName != module.Name) return;
                                //该模块所属装配
                                Assembly assembly = Assembly.Load(module.DeviceAssembly);
                                // The device class is found by its simple name in the setting's
                                // assembly, and the first match is used. If none is found, the
                                // setting is skipped.
                                Type type = assembly.GetTypes().Where(t => t.Name == module.DeviceName).FirstOrDefault();
                                if (type != null)
                                {
                                    // IsUsed is checked again so that once one setting has claimed
                                    // the port, later settings with the same name do not create a
                                    // second device on it.
                                    if (!o.IsUsed)
                                    {
                                        //通过反射把类的实例创建出来  
                                        BaseDevice device = Activator.CreateInstance(type) as BaseDevice;
                                        // The cast gives null when the class does not derive from
                                        // BaseDevice, and that setting is then passed over.
                                        if (device != null)
                                        {

                                            // Each device is given exactly one CommConfig, the
                                            // port being probed, and it becomes the active one.
                                            device.CommConfigs = new ObservableCollection<CommConfig>
                                        {
                                            o.CommConfig
                                        };
                                            device.CommConfig = device.CommConfigs.FirstOrDefault();

                                            if (device.CommConfig is SerialPortConfig)
                                            {
                                                // A serial device on COM1 is dropped here, before
                                                // Open is called.
                                                if ((device.CommConfig as SerialPortConfig).SPName.ToUpper() == "COM1") return;
                                                // DeviceLocation is the key of the first USB entry
                                                // whose value equals the port name. If
                                                // GatherUsbInformation returns null, the location is
                                                // null.
                                                device.DeviceLocation = USBHelper.GatherUsbInformation()?.Where(key => key.Value == (device.CommConfig as SerialPortConfig).SPName).FirstOrDefault().Key;
                                            }

                                           


                                            if (device.Open())
                                            {
                                                string code = string.Empty;
                                                // The device code must be readable; if it is not,
                                                // the connection is closed and this setting ends
                                                // without listing the device.
                                                if (!device.GetCode(out code))
                                                {
                                                    device.Close();
                                                    return;
                                                }
                                                // A device that is not an UpgradeDevice is closed
                                                // below and not listed.
                                                UpgradeDevice upgrade = device as UpgradeDevice;
                                                if (upgrade != null)
                                                {
                                                    //模块配置升级信息
                                                    upgrade.SetUpgradeInfo(new UpgradeInfo());
                                                    // For ConST320EX, the device category chooses the
                                                    // setting: PTR selects the setting whose
                                                    // FileSettingPath contains PTREX, PGC selects PGCEX,
                                                    // and any other category keeps the matched setting
                                                    // with SelectedItem DPCEX.
                                                    if (upgrade is Bots.TestBench.Device.ConST320EX)
                                                    {
                                                        module.SelectedItem = "DPCEX";
                                                        if (((Bots.TestBench.Device.ConST320EX)upgrade).Category == Selbera.Comm.Devices.DPCEX.CategoryEnum.PTR)
                                                        {
                                                            module = ModuleUpgradeSettings.FirstOrDefault(file => file.FileSettingPath.Contains("PTREX"));
                                                            module.SelectedItem = "PTREX";
                                                        }
                                                        else if (((Bots.TestBench.Device.ConST320EX)upgrade).Category == Selbera.Comm.Devices.DPCEX.CategoryEnum.PGC)
                                                        {
                                                            module = ModuleUpgradeSettings.FirstOrDefault(file => file.FileSettingPath.Contains("PGCEX"));
                                                            module.SelectedItem = "PGCEX";
                                                        }
                                                    }
                                                    else if (upgrade is Bots.TestBench.Device.ConST326)
                                                    {
                                                        // For ConST326, the version text is tested in this
                                                        // order: DPC-P, then HFC, then DPC2 as the default.
                                                        // A version containing both DPC-P and HFC picks the
                                                        // DPC-P setting.
                                                        if (version.ToUpper().Contains("DPC-P"))
                                                            module = ModuleUpgradeSettings.FirstOrDefault(file => file.FileSettingPath.Contains("DPC-P"));
                                                        else if (version.ToUpper().Contains("HFC"))
                                                            module = ModuleUpgradeSettings.FirstOrDefault(file => file.FileSettingPath.Contains("HFC"));
                                                        else
                                                            module = ModuleUpgradeSettings.FirstOrDefault(file => file.FileSettingPath.Contains("DPC2"));
                                                    }

                                                    // A version that starts with DDT-HOST overrides any
                                                    // choice above and uses the setting whose name
                                                    // contains CONST602. StartsWith here is
                                                    // case-sensitive.
                                                    if (version.StartsWith("DDT-HOST"))
                                                    {
                                                        module = ModuleUpgradeSettings.FirstOrDefault(file => file.Name.ToUpper().Contains("CONST602"));
                                                    }

                                                    //克隆新的配置与升级固件
                                                    var upgradeInfo = module.Clone() as UpgradeSetting;
                                                    // The device receives module.Clone(), not the shared
                                                    // entry in ModuleUpgradeSettings. LoadUpgradeFile
                                                    // then works from that setting.
                                                    upgrade.SetUpgradeSetting(upgradeInfo);
                                                    upgrade.LoadUpgradeFile();

                                                    // SelectedItem is set on the clone after the
                                                    // firmware is loaded, taken from whichever setting
                                                    // was finally chosen.
                                                    upgradeInfo.SelectedItem = module.SelectedItem;

                                                    // The device is listed only when the version matches
                                                    // and it can be upgraded. IsUsed is set first, so
                                                    // later settings skip this port.
                                                    if (upgrade.IsVersionMatching() && upgrade.IsUpgradable())
                                                    {
                                                        o.IsUsed = true;
                                                        UpgradeModule upgradeModule = new UpgradeModule();
                                                        upgradeModule.UpgradeDevice = upgrade;
                                                        upgradeModule.ISelected = true;

                                                        AddUpgradeModules(upgradeModule);
                                                        upgrade.GetUpgradeInfo();
                                                        upgrade.RefreshUpdateVersion();
                                                       
                                                        // Version details are read while the connection is
                                                        // open, then it is closed, so listed devices do not
                                                        // hold their port between the scan and an upgrade.
                                                        upgrade.Close();

                                                      
                                                    }
                                                    else
                                                    {
                                                        device.Close();
                                                    }
                                                }
                                                else
                                                {
                                                    device.Close();
                                                }
                                            }
                                            else
                                            {
                                                device.Close();
                                            }
                                        }
                                    }
                                }
                            });

                        }
                        catch (Exception ex)
                        {
                            // An error on one port is logged and the scan goes on with the next
                            // port.
                            LogClass.RuningLog(ex.Message);
                        }

                    });
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Errors outside the per-port loop end the scan and are logged. The finally below
                // runs on every path once the try is entered, including the early returns.
                LogClass.RuningLog(ex.Message);
            }
            finally
            {
                // This clears the running flag, sets progress back to 1 of 1 and shows the
                // finished status.
                Interlocked.Exchange(ref interLockedNumber, 0);
                ModuleScanCount = 1;
                ModuleScanIndex = 1;
                Instance.Mgs = Application.Current.FindResource("StatusMessage_Scanned").ToString();
            }
        }

        private void RemoveUpgradeModules(UpgradeModule module)
        {
            // The same DispatcherHelper.CheckInvoke and lock on DicUpgradeModules are used as in
            // Add and Clear, so the dictionary and the bound list change together.
            DispatcherHelper.CheckInvoke(() =>
            {
                lock (DicUpgradeModules)
                {
                    // The key is recomputed from the module's CommConfig. The entry stored for
                    // that key is what gets removed, after any details window for the key is
                    // closed.
                    if (DicUpgradeModules.ContainsKey(module.UpgradeDevice.CommConfig.ToCommConfigKey()))
                    {
                        CloseUpgradeDetailsWin(module.UpgradeDevice.CommConfig.ToCommConfigKey());
                        UpgradeModules.Remove(DicUpgradeModules[module.UpgradeDevice.CommConfig.ToCommConfigKey()]);
                        DicUpgradeModules.Remove(module.UpgradeDevice.CommConfig.ToCommConfigKey());
                    }
                }
            });
        }

        /// <summary>
        /// Both collections are emptied; devices are not closed and details windows are left open.
        /// </summary>
        private void ClearUpgradeModules()
        {
            DispatcherHelper.CheckInvoke(() =>
            {
                lock (DicUpgradeModules)
                {
                    DicUpgradeModules.Clear();
                    UpgradeModules.Clear();
                }
            });
        }

        /// <summary>
        /// 向已升级的模块集合中添加一个实体
        /// </summary>
        /// <param name="module"></param>
        private void AddUpgradeModules(UpgradeModule module)
        {
            DispatcherHelper.CheckInvoke(() =>
            {
                lock (DicUpgradeModules)
                {
                    // An existing key is replaced by removing the old entry and appending the new
                    // module at the end. For [A, B, C], replacing A's key with A2 gives [B, C, A2]
                    // with A2.Index set to 2. Index is set only on the module being added.
                    if (DicUpgradeModules.ContainsKey(module.UpgradeDevice.CommConfig.ToCommConfigKey()))
                    {
                        UpgradeModules.Remove(DicUpgradeModules[module.UpgradeDevice.CommConfig.ToCommConfigKey()]);
                        DicUpgradeModules[module.UpgradeDevice.CommConfig.ToCommConfigKey()] = module;
                        UpgradeModules.Add(module);
                        module.Index = UpgradeModules.IndexOf(module);
                    }
                    else
                    {
                        DicUpgradeModules.Add(module.UpgradeDevice.CommConfig.ToCommConfigKey(), module);
                        UpgradeModules.Add(module);
                        module.Index = UpgradeModules.IndexOf(module);
                    }
                }
            });
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Upgrade settings load before communication settings. Both must be loaded before a
            // scan.
            LoadUpdateModuleSettings();
            LoadCommunicationSettings();
        }

        /// <summary>
        /// 停止升级
        /// </summary>
        public bool StopUpgrading()
        {
            // If none of the modules now upgrading uses the ConST320EX or ConST221_2 setting, the
            // method returns true at once and stops nothing. Otherwise it stops every upgrading
            // module, not only those two.
            var list = this.UpgradeModules.Where(m => m.UpgradeDevice.IsUpgrading == true).ToList();

            var cont = list.Where(o => o.UpgradeDevice.UpgradeSetting.Name == "ConST320EX" || o.UpgradeDevice.UpgradeSetting.Name == "ConST221_2").ToList().Count;
            if (cont <= 0)
            {
                return true;
            }

            if (list != null && list.Count > 0)
            {
                list.ForEach(m =>
                {
                    if (m.UpgradeDevice.IsUpgrading)
                    {
                        m.UpgradeDevice.StopUpgrade();
                    }

                });
                // After the stop calls, it waits one second before checking the state again.
                Task.Delay(1000).Wait();
            }
           

            list = this.UpgradeModules.Where(m => m.UpgradeDevice.IsUpgrading == true).ToList();
            // It polls every second until no module reports IsUpgrading. There is no time limit,
            // so the caller's thread is blocked for the whole wait. It returns true on every path.
            while (list != null && list.Count > 0)
            {
                Task.Delay(1000).Wait();
                list = this.UpgradeModules.Where(m => m.UpgradeDevice.IsUpgrading == true).ToList();
            }

            return true;
        }

        /// <summary>
        /// Pairs a port with an IsUsed flag that is set once a device on that port has been listed,
        /// so no other setting creates a second device for it.
        /// </summary>
        public class CommConfigScan
        {
            public CommConfig CommConfig { get; set; }
            public bool IsUsed { get; set; }
            public Semaphore UsedSemaphore { get; set; }
        }

        /// <summary>
        /// 关闭了连接的所有模块
        /// </summary>
        public void Close()
        {
            // The connection of each listed device is closed, but the modules stay in
            // UpgradeModules.
            this.UpgradeModules.ForEach(m => { m.UpgradeDevice.Close(); });
        }

        /// <summary>
        /// 保存升级设置
        /// </summary>
        public void SaveUpdateModuleSettings()
        {
            // Save is called on each setting in turn.
            ModuleUpgradeSettings.ForEach(m =>
            {
                m.Save();
            });
        }

        /// <summary>
        /// 保存通讯设置集合
        /// </summary>
        public void SaveCommunicationSettings()
        {
            // The whole collection is written back to the file it was read from, in the same
            // Unicode encoding that LoadCommunicationSettings uses.
            XmlSerializeUtil.XmlSerializeToFile(CommunicationSettings, CommunicationSettingsPath, System.Text.Encoding.Unicode);
        }

        /// <summary>
        /// 开始扫描模块
        /// </summary>
        public void StartScanModule()
        {
            // A task that is still running, faulted or canceled keeps this call from starting
            // another scan.
            if (task_scanModule == null || task_scanModule.Status == TaskStatus.RanToCompletion)
            {
                task_scanModule = Task.Run(() =>
                {
                    IsModuleScaning = true;
                    // The stop flag is cleared before the scan, so an old request cannot cancel
                    // it, and again after, so a stop that ended this scan does not reach the next
                    // one.
                    if (RequestModuleScanStop) RequestModuleScanStop = false;
                    ScanModule();
                    if (RequestModuleScanStop) RequestModuleScanStop = false;
                    IsModuleScaning = false;
                });
            }
        }
        /// <summary>
        /// 停止扫描模块
        /// </summary>
        public void StopScanModule()
        {
            // This only raises the flag. The scan sees it at its checkpoints: between phases,
            // before each port and before each setting. A probe already running finishes first.
            Task.Run(() =>
            {
                RequestModuleScanStop = true;
            });
        }

        #region ModuleUpgradeDetails
        public bool RegisterUpgradeDetailsViewModel(ModuleUpgradeDetailsViewModel vm)
        {
            // A second registration for the same port brings the existing window to the front,
            // restores it and returns false. Only the first view model per key is kept.
            string key = vm.UpgradeModule.UpgradeDevice.CommConfig.ToCommConfigKey();
            if (DicUpgradeDetailsViewModel.ContainsKey(key))
            {
                if (DicUpgradeDetailsViewModel[key].BindingWin != null)
                {
                    DicUpgradeDetailsViewModel[key].BindingWin.Focus();
                    DicUpgradeDetailsViewModel[key].BindingWin.Activate();
                    DicUpgradeDetailsViewModel[key].BindingWin.Show();
                    DicUpgradeDetailsViewModel[key].BindingWin.WindowState = WindowState.Normal;
                }
                return false;
            }
            else
            {
                DicUpgradeDetailsViewModel.Add(key, vm);
                return true;
            }
        }

        /// <summary>
        /// Returns true when a registration for the module's key existed and was removed, and false
        /// otherwise.
        /// </summary>
        public bool CancellationUpgradeDetailsViewModel(ModuleUpgradeDetailsViewModel vm)
        {
            string key = vm.UpgradeModule.UpgradeDevice.CommConfig.ToCommConfigKey();
            if (DicUpgradeDetailsViewModel.ContainsKey(key))
            {
                DicUpgradeDetailsViewModel.Remove(key);

                return true;
            }
            else return false;
        }

        /// <summary>
        /// The window is closed, but its entry stays in the dictionary; only
        /// CancellationUpgradeDetailsViewModel removes entries.
        /// </summary>
        public bool CloseUpgradeDetailsWin(string key)
        {
            if (DicUpgradeDetailsViewModel.ContainsKey(key))
            {
                if (DicUpgradeDetailsViewModel[key].BindingWin != null)
                {
                    DicUpgradeDetailsViewModel[key].BindingWin.Close();
                }

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 开始升级
        /// </summary>
        public UpgradeInfo StartUpgrade(IUIVisualizer uiVisualizer, UpgradeModule upgradeModule)
        {
            // A new, empty UpgradeInfo is returned at once. The upgrade runs on the thread pool,
            // and nothing is started if the device is already upgrading.
            UpgradeInfo result = new UpgradeInfo();

            if (!upgradeModule.UpgradeDevice.IsUpgrading)
            {
                {
                    System.Threading.Tasks.Task.Run(() =>
                    {

                        upgradeModule.UpgradeDevice.Upgrade();

                    });
                }
            }
            return result;
        }

        /// <summary>
        /// 停止升级
        /// </summary>
        public void StopUpgrade(UpgradeModule upgradeModule)
        {
            // The stop call runs on the thread pool, so the caller does not wait for the device to
            // stop.
            Task.Run(() =>
            {
                upgradeModule.UpgradeDevice.StopUpgrade();

            });
        }
        #endregion
    }
}
