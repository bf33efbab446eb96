/*
 * Talks to a pressure device that may run one of two firmware variants. Backup and restore of the
 * full pressure calibration data go to a DPS100 or DPSHP helper that shares this object's
 * CommInstance and Address, while temperature offset commands are sent directly. Reads first query
 * the device version and choose the helper from the reported prefix, and restores choose it from
 * the data's MethodType. Every device operation retries up to RetryCount extra times, waiting
 * RetryTimeSpan between attempts, and returns the raw results of all attempts.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.Interface;

namespace Selbera.Comm.Devices
{
    [Serializable]
    public class DPS : DPSBase, IPressureCalDataResumable
    {
        /// <summary>
        /// 本体のバージョン指定は、直接プロパティを指定して参照できるようにしておく。
        /// </summary>
        private DPS100 _DPSV01;
        /// <summary>
        /// 本体のバージョン指定は、直接プロパティを指定して参照できるようにしておく。
        /// </summary>
        private DPSHP _DPSHPV01;
        /// <summary>
        /// Both lazy version properties share this one lock. The unlocked null check keeps later
        /// reads lock-free, and the second check inside the lock stops two threads from each
        /// building an instance.
        /// </summary>
        private object _VerLock = new object();

        #region <<< 本体のバージョン >>>
        /// <summary>
        /// 本体のバージョンV0.1を扱うバージョンクラスを生成して返却する。
        /// 
        /// メッセージプレフィックスから、バージョンを特定し、それ以降のコマンド処理を移譲仕様。
        /// </summary>
        public DPS100 DPSV01
        {
            get
            {
                if (_DPSV01 == null)
                {
                    lock (_VerLock)
                    {
                        if (_DPSV01 == null)
                            _DPSV01 = new DPS100(CommInstance);
                    }
                }
                return _DPSV01;
            }
        }
        /// <summary>
        /// 本体のバージョンV0.1を扱うバージョンクラスを生成して返却する。
        /// 
        /// メッセージプレフィックスから、バージョンを特定し、それ以降のコマンド処理を移譲仕様。
        /// </summary>
        public DPSHP DPSHPV01
        {
            get
            {
                if (_DPSHPV01 == null)
                {
                    lock (_VerLock)
                    {
                        if (_DPSHPV01 == null)
                            _DPSHPV01 = new DPSHP(CommInstance);
                    }
                }
                return _DPSHPV01;
            }
        }
        #endregion

        /// <summary>
        /// Every constructor passes its arguments straight to DPSBase, which owns the communication
        /// setup. This class adds no state beyond the two lazily built helpers.
        /// </summary>
        public DPS(IPAddress ipAddress, int port, bool isConnectionOriented) : base(ipAddress, port, isConnectionOriented) { }
        public DPS(IPAddress ipAddress, int port) : base(ipAddress, port) { }
        public DPS(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity) : base(serialPortName, baudrate, databits, stopBits, parity) { }
        public DPS(string serialPortName) : base(serialPortName) { }
        public DPS(CommSettings settings) : base(settings) { }
        public DPS(ICommClient commInstance) : base(commInstance) { }

        #region <<< 圧力計測データ復元 >>>
        /// <summary>
        /// 全ての圧力計測データを再復元する。
        /// 
        /// Prefixによって分岐し、それぞれのサブメソッドに処理を委譲する。
        /// 
        /// </summary>
        /// <param name="allData"></param>
        /// <returns></returns>
        public iResponse ResumeAllPressureCalData(AllPressureCalData allData)
        {
            #region <<< パラメータチェック >>>
            // A null argument gets Fault4000 with an empty result list, and the device is never
            // contacted. An unrecognised MethodType at the end of the method is handled the same
            // way.
            if (allData == null)
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            #endregion

            #region <<< プレフィックスによるバージョンルート >>>
            if (allData.MethodType == PressureCalMethodType.HeadppureHeight8)
            {
                // A new helper is built on each call instead of using the cached properties.
                // Address is copied so the delegated commands reach this device's address.
                DPSHP back = new DPSHP(CommInstance);
                back.Address = Address;
                return back.ResumeAllPressureCalData(allData);
            }
            else if (allData.MethodType == PressureCalMethodType.PureHeadINRef)
            {
                DPS100 back = new DPS100(CommInstance);
                back.Address = Address;
                return back.ResumeAllPressureCalData(allData);
            }
            #endregion

            return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
        }
        #endregion

        #region <<< 圧力計測データ取得 >>>
        /// <summary>
        /// 全ての圧力計測データを取得する。
        /// </summary>
        /// <returns></returns>
        public iResponse<AllPressureCalData> GetAllPressureCalData()
        {
            #region <<< バージョンを判定後に移譲先のメソッドを呼び出す >>>
            var results = new List<iResult>() { };

            var errCode = new iErrorCode();
            int i = 0;
            // Each pass makes one attempt, and i counts the failures. With RetryCount = 2,
            // attempts run at i = 0, 1 and 2, and the third failure makes i = 3 > 2, so the loop
            // exits after three tries.
            while (true)
            {
                var resVer = GetiVersion();
                // Version query traces are kept even when a later step fails, so the caller sees
                // every exchange.
                results.AddRange(resVer.Content);

                if (resVer.IsCorrect)
                {
                    #region <<< 圧力計測データ >>>
                    iResponse<AllPressureCalData> res;
                    // The match ignores case, so a prefix such as "dpshp..." picks DPSHP. Any
                    // other prefix, including an empty one, falls through to DPS100.
                    if (resVer.Result.Prefix.ToUpper().Contains("DPSHP"))
                    {
                        DPSHP dpsHp = new DPSHP(CommInstance);
                        dpsHp.Address = Address;
                        res = dpsHp.GetAllPressureCalData();
                        results.AddRange(res.Content);
                    }
                    else
                    {
                        DPS100 dps = new DPS100(CommInstance);
                        dps.Address = Address;
                        res = dps.GetAllPressureCalData();
                        results.AddRange(res.Content);
                    }

                    if (res.IsCorrect)
                    {
                        return new iResponse<AllPressureCalData>(results, res.Result);
                    }
                    else
                    {
                        // Fault0000 is treated as final, and the loop returns at once without
                        // retrying. Any other error code is remembered, and the loop tries again.
                        if (res.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse<AllPressureCalData>(results, res.ErrorCode);
                        else
                            errCode = res.ErrorCode;
                    }
                    #endregion
                }
                else
                {
                    if (resVer.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse<AllPressureCalData>(results, resVer.ErrorCode);
                    else
                        errCode = resVer.ErrorCode;
                }

                #region <<< 再試行の判定 >>>
                i++;
                if (i > RetryCount)
                    break;

                // 待機してリトライ
                System.Threading.Thread.Sleep(RetryTimeSpan);
                #endregion
            }
            #endregion

            // This is reached only after all attempts fail. errCode holds the last failure, and
            // results holds the traces of every attempt.
            return new iResponse<AllPressureCalData>(results, errCode);
        }
        #endregion

        #region <<< 温度オフセット >>>
        /// <summary>
        /// 温度オフセットを設定する
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override iResponse SetOffset(double value)
        {
            #region <<< 要求 >>>
            var results = new List<iResult>() { };

            var errCode = new iErrorCode();
            string command = "OHCEN";// コマンド名称
            int i = 0;
            while (true)
            {
                #region <<< 要求 >>>

                // The value is always sent with four decimals and a '.' separator, whatever the
                // current culture, so 1.5 becomes "1.5000".
                var result = Execute(255, ConST.RWMark.Write, command, new[] { '\n' }, new[] { "1", value.ToString("F4", System.Globalization.CultureInfo.InvariantCulture), "10" });
                results.Add(result);
                string retVal = string.Empty;
                // AnalyseResult sets errCode itself. If it rejects the reply, that code is kept
                // and the loop retries. An accepted reply without "OK" is turned into Fault3002
                // and retried as well.
                if (AnalyseResult(out retVal, out errCode, result, command, 4, 3))
                {
                    if (retVal.Contains("OK"))
                        return new iResponse(results);
                    else
                        errCode = iErrorCode.Fault3002;
                }
                #endregion

                #region <<< 再試行の判定 >>>
                // The sleep runs only between attempts, never after the last one, so total wait
                // time is RetryCount × RetryTimeSpan.
                i++;
                if (i > RetryCount)
                    break;

                // 待機してリトライ
                System.Threading.Thread.Sleep(RetryTimeSpan);
                #endregion
            }
            #endregion

            return new iResponse(results, errCode);
        }
        #endregion

        #region <<< 温度オフセット状態 >>>
        /// <summary>
        /// 温度オフセット状態を取得する
        /// </summary>
        /// <returns></returns>
        public override iResponse GetOffsetState()
        {
            #region <<< 要求 >>>
            var results = new List<iResult>() { };

            var errCode = new iErrorCode();
            string command = "OHCEN";// コマンド名称
            int i = 0;
            while (true)
            {
                #region <<< 要求 >>>

                // The offset state is read with the same command name as SetOffset, but with the
                // read mark and no arguments.
                var result = Execute(255, ConST.RWMark.Read, command, new[] { '\n' }, new string[0]);
                results.Add(result);
                string retVal = string.Empty;
                if (AnalyseResult(out retVal, out errCode, result, command, 6, 3))
                {
                    // Success only needs the reply to contain "1" anywhere, so "10" also passes.
                    // Any other accepted reply becomes Fault3002 and is retried.
                    if (retVal.Contains("1"))
                        return new iResponse(results);
                    else
                        errCode = iErrorCode.Fault3002;
                }
                #endregion

                #region <<< 再試行の判定 >>>
                i++;
                if (i > RetryCount)
                    break;

                // 待機してリトライ
                System.Threading.Thread.Sleep(RetryTimeSpan);
                #endregion
            }
            #endregion

            // The response carries the last attempt's error together with every attempt's raw
            // result.
            return new iResponse(results, errCode);
        }

        #endregion
    }
}
