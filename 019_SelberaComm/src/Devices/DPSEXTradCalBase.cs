/*
 * Writes and reads the calibration data of a pressure instrument over a line protocol. Each
 * primitive sends one read or write command through Execute and checks the reply with
 * AnalyseResult. On failure it tries up to RetryCount more times with a RetryTimeSpan pause, and
 * every exchange is collected in the returned response. The resume methods chain the AD, range
 * setting (RS), linear correction (LC) and temperature compensation (TC) primitives into a start,
 * write, stop-and-save, then read-back-and-compare sequence, and a read-back that differs gives
 * Fault5000. ResumeAllPressureCalData_AD_RS_LC_TC replays a whole saved set in a fixed order, and
 * GetAllPressureCalData_AD_RS_LC_TC reads the same parts back into one object. A Fault0000 code
 * ends any sequence at once instead of being retried.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Core.Interface;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.DPSEX;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices
{
	/// <summary>
	/// 压力校准需数据
	/// 输入采集状态数据
	/// 量程设定模式状态数据
	/// 直线校正状态数据
	/// 温度补偿状态数据
	/// </summary>
	[Serializable]
	public class DPSEXTradCalBase : DPSEXBase, IPressureCalDataResumable_AD_RS_LC_TC
	{
		#region 构造函数
		/// <summary>
		/// Every constructor only forwards its arguments to the matching DPSEXBase constructor. The
		/// class declares no fields of its own, so the connection, RetryCount and RetryTimeSpan all
		/// come from the base.
		/// </summary>
		public DPSEXTradCalBase(System.Net.IPAddress ipAddress, int port, bool isConnectionOriented) 
			: base(ipAddress, port, isConnectionOriented) { }

		public DPSEXTradCalBase(System.Net.IPAddress ipAddress, int port) : base(ipAddress, port) { }

		public DPSEXTradCalBase(string serialPortName, int baudrate, int databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity) : base(serialPortName, baudrate, databits, stopBits, parity) { }

		public DPSEXTradCalBase(string serialPortName) : base(serialPortName) { }

		public DPSEXTradCalBase(CommSettings settings) : base(settings) { }

		public DPSEXTradCalBase(ICommClient commInstance) : base(commInstance) { }
		#endregion

		#region IPressureCalDataResumable_AD_RS_LC_TC 成员

		/// <summary>
		/// 恢复AD数据
		/// </summary>
		/// <param name="data">AD数据</param>
		/// <returns>响应</returns>
		public iResponse AD_ResumeAD(ADData data)
		{
			// A NaN input current is refused with Fault4000 before any command is sent. The times
			// value is checked by the overload called next, which refuses default(ADTimes).
			if (double.IsNaN(data.Input))
				return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

			return AD_ResumeAD(data.Times, data.Input);
		}

		/// <summary>
		/// 恢复量程设定数据
		/// </summary>
		/// <param name="rsData">量程设定数据</param>
		/// <returns>响应</returns>
		public iResponse RS_ResumeRangeSettingData(RangeSettingData rsData)
		{
			// Exchanges from every attempt, failed ones included, are appended to this list, so
			// the returned response carries all the traffic of the operation.
			List<iResult> listResult = new List<iResult>();

			// Holds the error of the last failing step; it is what the method returns once every
			// attempt has failed.
			iErrorCode iErrCode = new iErrorCode();

			// An empty range setting is refused with Fault4000 and an empty result list, and
			// nothing is sent.
			if (rsData.IsEmpty()) //检查传入数据是否合法
				return new iResponse(listResult, iErrorCode.Fault4000);

			// Runs RetryCount + 1 times. With RetryCount = 2 the whole start, write, save and
			// verify sequence can run three times, and each called step also has its own inner
			// retry loop.
			for (int i = 0; i <= RetryCount; ++i)
			{
				#region 1.设定安全模式
				bool isOK = true;

				// RS_SafeStart first sends the RS, LC and TC stop commands and then enters range
				// setting, so this sequence does not depend on the mode the device was left in.
				iResponse rsp = RS_SafeStart();

				listResult.AddRange(rsp.Content);

				if (!rsp.IsCorrect)
				{
					iErrCode = rsp.ErrorCode;
					// A Fault0000 code returns at once with no further attempt. Any other failure
					// only marks this attempt as failed, so the later steps are skipped and the
					// loop decides whether to retry.
					if (iErrCode == iErrorCode.Fault0000)
						return new iResponse(listResult, rsp.ErrorCode);

					isOK = false;
				}
				#endregion

				#region 2.设定量程
				if (isOK)
				{
					// Writes the upper pressure limit, the lower pressure limit and then the K/B
					// pair.
					rsp = RS_SetRangeSettingData(rsData);

					listResult.AddRange(rsp.Content);

					if (!rsp.IsCorrect)
					{
						iErrCode = rsp.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse(listResult, rsp.ErrorCode);

						isOK = false;
					}
				}
				#endregion

				#region 3.设定结束
				if (isOK)
				{
					// Saves and leaves range setting before anything is read back, so the check
					// below sees the stored values.
					rsp = RS_SafeStopAndSave();

					listResult.AddRange(rsp.Content);

					if (!rsp.IsCorrect)
					{
						iErrCode = rsp.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse(listResult, rsp.ErrorCode);

						isOK = false;
					}
				}
				#endregion

				#region 4.检查设定数据是否成功
				// Assigned only from a successful read; the comparison below runs only in that
				// case.
				RangeSettingData rsdata1 = RangeSettingData.Empty;
				if (isOK)
				{
					var rspGet = RS_GetRangeSettingData();

					listResult.AddRange(rspGet.Content);

					if (!rspGet.IsCorrect)
					{
						iErrCode = rspGet.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse(listResult, rspGet.ErrorCode);

						isOK = false;
					}
					else
						rsdata1 = rspGet.Result;
				}

				if (isOK)
				{
					// Uses RangeSettingData's own != operator. Any difference means the write did
					// not take; it gives Fault5000 and is retried like the other failures.
					if (rsdata1 != rsData)
					{
						isOK = false;
						iErrCode = iErrorCode.Fault5000;
					}
				}
				#endregion

				#region 5.可能需要进行的处理
				// Success returns the collected exchanges with no error code.
				if (isOK) //若正确则退出
					return new iResponse(listResult);
				else //若失败且还有重试机会，则进行
				{
					// Waits only between attempts, never after the last one, so a final failure
					// returns without a pause.
					if (i < RetryCount)
						System.Threading.Thread.Sleep(RetryTimeSpan);
				}
				#endregion
			}
			// Reached only when every attempt failed; iErrCode is the code from the last failing
			// step of the last attempt.
			return new iResponse(listResult, iErrCode);//若仍未正确执行，则返回
		}

		/// <summary>
		/// 恢复直线校正数据
		/// </summary>
		/// <param name="lcDataList">直线校正数据列表</param>
		/// <returns>响应</returns>
		public iResponse LC_ResumeLinearCorrectionData(List<LinearCorrectionData> lcDataList)
		{
			List<iResult> listResult = new List<iResult>();
			iErrorCode iErrCode = new iErrorCode();

			// A null or empty list is refused with Fault4000 before any command.
			if (lcDataList == null || lcDataList.Count == 0) //检查传入数据是否合法
				return new iResponse(listResult, iErrorCode.Fault4000);

			for (int i = 0; i <= RetryCount; ++i) //重试次数
			{
				#region 1.设定安全模式
				bool isOK = true;

				// LC_SafeStart sends the RS, LC and TC stop commands, then enters linear
				// correction.
				iResponse rsp = LC_SafeStart();

				listResult.AddRange(rsp.Content);

				if (!rsp.IsCorrect)
				{
					iErrCode = rsp.ErrorCode;
					if (iErrCode == iErrorCode.Fault0000)
						return new iResponse(listResult, rsp.ErrorCode);

					isOK = false;
				}
				#endregion

				#region 2.设定数据
				if (isOK)
				{
					// Sends the point count first and then each point in list order.
					rsp = LC_SetAllData(lcDataList);

					listResult.AddRange(rsp.Content);

					if (!rsp.IsCorrect)
					{
						iErrCode = rsp.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse(listResult, rsp.ErrorCode);

						isOK = false;
					}
				}
				#endregion

				#region 3.设定结束
				if (isOK)
				{
					// LC_Stop also reports success when the device answers with error 1001.
					rsp = LC_Stop(true);
					listResult.AddRange(rsp.Content);

					if (!rsp.IsCorrect)
					{
						iErrCode = rsp.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse(listResult, rsp.ErrorCode);

						isOK = false;
					}
				}
				#endregion

				#region 4.检查设定数据是否成功
				// Stays empty unless the read below succeeds.
				List<LinearCorrectionData> lcdatalist1 = new List<LinearCorrectionData>();
				if (isOK)
				{
					var rspGet = LC_GetAllData();

					listResult.AddRange(rspGet.Content);

					if (!rspGet.IsCorrect)
					{
						iErrCode = rspGet.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse(listResult, rspGet.ErrorCode);

						isOK = false;
					}
					else
						lcdatalist1 = rspGet.Result;
				}

				if (isOK)
				{
					// A different point count fails with Fault5000 without any value being
					// compared.
					if (lcdatalist1.Count == lcDataList.Count)
					{
						// Both lists are sorted in place so points can be paired by position.
						// List.Sort also reorders the caller's lcDataList, in the order defined by
						// LinearCorrectionData's comparison.
						lcdatalist1.Sort();
						lcDataList.Sort();

						//要直接比较的话允许有误差
						double minAbsDiff = Math.Abs(lcDataList[0].StandardValue);//传入的数据中绝对值的最小值
						// After sorting, the first and last entries are the two ends of the list.
						// The one with the larger absolute StandardValue decides the digit count.
						double maxAbsDiff = Math.Abs(lcDataList[lcDataList.Count - 1].StandardValue);//传入的数据中绝对值的最大值
						int digitsCompare = -1;
						// That larger magnitude and 6 go to iAnalyzer.GetDigits, and its result is
						// the digit count CompareByDigits uses for every pair below.
						digitsCompare = iAnalyzer.GetDigits(Math.Abs(minAbsDiff) > Math.Abs(maxAbsDiff) ? Math.Abs(minAbsDiff) : Math.Abs(maxAbsDiff),
							6);
						//指定的有效数字位数,由于要求读取返回数据的有效数字位数比设定时多一位，故有效数字位数不是该函数返回值-1

						for (int j = 0; j < lcDataList.Count; j++)
						{
							// The first pair that does not match at that digit count stops the
							// loop with Fault5000.
							if (!LinearCorrectionData.CompareByDigits(lcdatalist1[j], lcDataList[j], digitsCompare))
							{
								isOK = false;
								iErrCode = iErrorCode.Fault5000;
								break;
							}
						}
					}
					else
					{
						isOK = false;
						iErrCode = iErrorCode.Fault5000;
					}
				}
				#endregion

				#region 5.可能需要进行的处理
				if (isOK) //若正确则退出
					return new iResponse(listResult);
				else //若失败且还有重试机会，则进行
				{
					if (i < RetryCount)
						System.Threading.Thread.Sleep(RetryTimeSpan);
				}
				#endregion
			}
			return new iResponse(listResult, iErrCode);//若仍未正确执行，则返回
		}

		/// <summary>
		/// 恢复温度补偿数据
		/// </summary>
		/// <param name="tcDataList">温度补偿数据列表</param>
		/// <param name="reference">基准温度的索引编号</param>
		/// <returns>响应</returns>
		public iResponse TC_ResumeTemperatureCompensationData(
			List<TemperatureCompensationData> tcDataList, int reference)
		{
			List<iResult> listResult = new List<iResult>();
			iErrorCode iErrCode = new iErrorCode();

			if (tcDataList == null || tcDataList.Count == 0) //检查传入数据是否合法
				return new iResponse(listResult, iErrorCode.Fault4000);

			// reference is 1-based and must lie within the list; with 3 points, 0 or 4 give
			// Fault4000 before any command.
			if (reference < 1 || reference > tcDataList.Count)
				return new iResponse(listResult, iErrorCode.Fault4000);

			for (int i = 0; i <= RetryCount; ++i) //重试次数
			{
				#region 1.设定安全模式
				bool isOK = true;

				iResponse rsp = TC_SafeStart();

				listResult.AddRange(rsp.Content);

				if (!rsp.IsCorrect)
				{
					iErrCode = rsp.ErrorCode;
					if (iErrCode == iErrorCode.Fault0000)
						return new iResponse(listResult, rsp.ErrorCode);

					isOK = false;
				}
				#endregion

				#region 2.设定数据
				if (isOK)
				{
					// Writes the count and the reference together, then each point.
					rsp = TC_SetAllData(tcDataList,reference);

					listResult.AddRange(rsp.Content);

					if (!rsp.IsCorrect)
					{
						iErrCode = rsp.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse(listResult, rsp.ErrorCode);

						isOK = false;
					}
				}
				#endregion

				#region 3.设定结束
				if (isOK)
				{
					// TC_Stop(true) sends the save command and then the end command, and needs an
					// OK for both.
					rsp = TC_Stop(true);
					listResult.AddRange(rsp.Content);

					if (!rsp.IsCorrect)
					{
						iErrCode = rsp.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse(listResult, rsp.ErrorCode);

						isOK = false;
					}
				}
				#endregion

				#region 4.检查设定数据是否成功
				List<TemperatureCompensationData> tcDataList1 = new List<TemperatureCompensationData>();
				if (isOK)
				{
					var rspGet = TC_GetAllData();

					listResult.AddRange(rspGet.Content);

					if (!rspGet.IsCorrect)
					{
						iErrCode = rspGet.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse(listResult, rspGet.ErrorCode);

						isOK = false;
					}
					else
						tcDataList1 = rspGet.Result;
				}

				// Reference index read back from the device; it is compared only when the read
				// succeeded.
				int j = 0;
				if (isOK)
				{
					var rspGet = TC_GetReference();

					listResult.AddRange(rspGet.Content);

					if (!rspGet.IsCorrect)
					{
						iErrCode = rspGet.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse(listResult, rspGet.ErrorCode);

						isOK = false;
					}
					else
						j = rspGet.Result;
				}

				if (isOK)
				{
					// The point count and the reference must both equal what was written,
					// otherwise Fault5000.
					if (tcDataList1.Count == tcDataList.Count && j == reference)
					{
						// Sorting is in place, so the caller's tcDataList is reordered too. Pairs
						// are then compared by position with TemperatureCompensationData's !=
						// operator.
						tcDataList1.Sort();
						tcDataList.Sort();

						for (int k = 0; k < tcDataList.Count; k++)
						{
							if (tcDataList1[k] != tcDataList[k])
							{
								isOK = false;
								iErrCode = iErrorCode.Fault5000;
								break;
							}
						}
					}
					else
					{
						isOK = false;
						iErrCode = iErrorCode.Fault5000;
					}
				}
				#endregion

				#region 5.可能需要进行的处理
				if (isOK) //若正确则退出
					return new iResponse(listResult);
				else //若失败且还有重试机会，则进行
				{
					if (i < RetryCount)
						System.Threading.Thread.Sleep(RetryTimeSpan);
				}
				#endregion
			}
			return new iResponse(listResult, iErrCode);//若仍未正确执行，则返回
		}

		/// <summary>
		/// 恢复压力传感器的所有校准相关数据（含AD相关、量程设定、直线校正和温度补偿）
		/// </summary>
		/// <param name="allData">压力传感器的所有校准相关数据（含AD相关、量程设定、直线校正和温度补偿）</param>
		/// <returns>响应</returns>
		public iResponse ResumeAllPressureCalData_AD_RS_LC_TC(AllPressureCalData_AD_RS_LC_TC allData)
		{
			List<iResult> listResult = new List<iResult>();
			iErrorCode iErrCode = new iErrorCode();

			// Only a null object is refused here; each part is checked by the method that restores
			// it.
			if (allData == null)
				return new iResponse(listResult, iErrorCode.Fault4000);

			// This loop repeats the whole chain, and each resume method called has its own retry
			// loop, so attempts multiply. With RetryCount = 1 the range step alone can run its
			// sequence up to four times (2 outer × 2 inner).
			for (int i = 0; i <= RetryCount; ++i)
			{
				#region AD采集
				bool isOK = true;
				// AD times and input current are restored first, before the pressure range is
				// touched.
				iResponse rsp = AD_ResumeAD(allData.AD);

				listResult.AddRange(rsp.Content);
				if (!rsp.IsCorrect)
				{
					iErrCode = rsp.ErrorCode;
					if (iErrCode == iErrorCode.Fault0000)
						return new iResponse(listResult, rsp.ErrorCode);

					isOK = false;
				}
				#endregion

				#region 压力范围清空
				if (isOK)
				{
					// Clears the pressure range before the range setting data is written.
					rsp = ResetPressureRange();

					listResult.AddRange(rsp.Content);
					// Any failure other than 1001 is handled like the other steps; after a 1001
					// reply isOK stays true.
					if (!rsp.IsCorrect
						&& rsp.ErrorCode.Code != "1001"   //若压力范围没设置过，会返回错误此错误
						)
					{
						iErrCode = rsp.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse(listResult, rsp.ErrorCode);

						isOK = false;
					}
				}
				#endregion

				#region 量程设定
				if (isOK)
				{
					rsp = RS_ResumeRangeSettingData(allData.RangeSetting);

					listResult.AddRange(rsp.Content);
					if (!rsp.IsCorrect)
					{
						iErrCode = rsp.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse(listResult, rsp.ErrorCode);

						isOK = false;
					}
				}
				#endregion

				#region 直线校正
				if (isOK)
				{
					rsp = LC_ResumeLinearCorrectionData(allData.LinearCorrectionDataList);

					listResult.AddRange(rsp.Content);
					if (!rsp.IsCorrect)
					{
						iErrCode = rsp.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse(listResult, rsp.ErrorCode);

						isOK = false;
					}
				}
				#endregion

				#region 温补修正
				if (isOK)
				{
					// The saved reference is passed unchanged. If it lies outside 1..list length,
					// the call returns Fault4000 on every outer attempt.
					rsp = TC_ResumeTemperatureCompensationData(allData.TemperatureCompensationDataList, allData.Reference);

					listResult.AddRange(rsp.Content);
					if (!rsp.IsCorrect)
					{
						iErrCode = rsp.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse(listResult, rsp.ErrorCode);

						isOK = false;
					}
				}
				#endregion

				#region 切换到正常工作模式
				//在切换到正常工作模式前，最后切换到压力模式
				if (isOK)
				{
					// Last step of the chain. A failure here repeats the whole chain from the AD
					// step on the next attempt.
					rsp = SetPressureWorkMode(PressureWorkMode.TC);

					listResult.AddRange(rsp.Content);
					if (!rsp.IsCorrect)
					{
						iErrCode = rsp.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse(listResult, rsp.ErrorCode);

						isOK = false;
					}
				}
				#endregion

				#region 可能需要进行的处理
				if (isOK) //若正确则退出
					return new iResponse(listResult);
				else //若失败且还有重试机会，则进行
				{
					if (i < RetryCount)
						System.Threading.Thread.Sleep(RetryTimeSpan);
				}
				#endregion
			}
			return new iResponse(listResult, iErrCode);//若仍未正确执行，则返回
		}

		/// <summary>
		/// 取得压力传感器的所有校准相关数据（含AD相关、量程设定、直线校正和温度补偿） 
		/// </summary>
		/// <returns>响应（包含返回结果）</returns>
		public iResponse<AllPressureCalData_AD_RS_LC_TC> GetAllPressureCalData_AD_RS_LC_TC()
		{
			List<iResult> listResult = new List<iResult>();
			iErrorCode iErrCode = new iErrorCode();

			// Hold the parts read in the current attempt. They are returned together only when
			// every read of one attempt succeeded.
			ADData aDData = ADData.Empty;
			RangeSettingData rSData = RangeSettingData.Empty;
			List<LinearCorrectionData> lCDataList = new List<LinearCorrectionData>();
			List<TemperatureCompensationData> tCDataList = new List<TemperatureCompensationData>();
			int reference = 0;

			for (int i = 0; i <= RetryCount; ++i)
			{
				bool isOK = true;

				#region AD相关
				// Reads run in the order AD times, input current, range setting, LC points, TC
				// points, TC reference. The first failing read skips the rest of the attempt.
				var rspGet_ADTimes = AD_GetADTimes();
				listResult.AddRange(rspGet_ADTimes.Content);
				// Stays default(ADTimes) unless the read succeeds.
				ADTimes times = default(ADTimes);

				if (!rspGet_ADTimes.IsCorrect)
				{
					iErrCode = rspGet_ADTimes.ErrorCode;
					if (iErrCode == iErrorCode.Fault0000)
						return new iResponse<AllPressureCalData_AD_RS_LC_TC>(listResult, rspGet_ADTimes.ErrorCode);

					isOK = false;
				}
				else
					times = rspGet_ADTimes.Result;

				// Stays NaN unless the current read succeeds.
				double inputCurrent = double.NaN;

				if (isOK)
				{
					var rspGet_ADInputCurrent = AD_GetADInputCurrent();
					listResult.AddRange(rspGet_ADInputCurrent.Content);

					if (!rspGet_ADInputCurrent.IsCorrect)
					{
						iErrCode = rspGet_ADInputCurrent.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse<AllPressureCalData_AD_RS_LC_TC>(listResult, rspGet_ADInputCurrent.ErrorCode);

						isOK = false;
					}
					else
						inputCurrent = rspGet_ADInputCurrent.Result;
				}

				if (isOK)
				{
					// Built only when both AD reads succeeded in this attempt.
					aDData = new ADData(times, inputCurrent);
				}
				#endregion

				#region 量程设定
				if (isOK)
				{
					var rspGet = RS_GetRangeSettingData();
					listResult.AddRange(rspGet.Content);

					if (!rspGet.IsCorrect)
					{
						iErrCode = rspGet.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse<AllPressureCalData_AD_RS_LC_TC>(listResult, rspGet.ErrorCode);

						isOK = false;
					}
					else
						rSData = rspGet.Result;
				}
				#endregion

				#region 直线校正
				if (isOK)
				{
					var rspGet = LC_GetAllData();
					listResult.AddRange(rspGet.Content);

					if (!rspGet.IsCorrect)
					{
						iErrCode = rspGet.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse<AllPressureCalData_AD_RS_LC_TC>(listResult, rspGet.ErrorCode);

						isOK = false;
					}
					else
						lCDataList = rspGet.Result;
				}
				#endregion

				#region 温补修正

				if (isOK)
				{
					var rspGet = TC_GetAllData();
					listResult.AddRange(rspGet.Content);

					if (!rspGet.IsCorrect)
					{
						iErrCode = rspGet.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse<AllPressureCalData_AD_RS_LC_TC>(listResult, rspGet.ErrorCode);

						isOK = false;
					}
					else
						tCDataList = rspGet.Result;
				}

				// The reference comes from its own OTSR read, separate from the one TC_GetAllData
				// makes for its count check.
				if (isOK)
				{
					var rspGet_Reference = TC_GetReference();
					listResult.AddRange(rspGet_Reference.Content);

					if (!rspGet_Reference.IsCorrect)
					{
						iErrCode = rspGet_Reference.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse<AllPressureCalData_AD_RS_LC_TC>(listResult, rspGet_Reference.ErrorCode);

						isOK = false;
					}
					else
						reference = rspGet_Reference.Result;
				}
				#endregion

				#region 是否需要继续处理
				// The result object is built only from the values of this successful attempt.
				if (isOK) //若正确则退出
					return new iResponse<AllPressureCalData_AD_RS_LC_TC>(
						listResult,
						new AllPressureCalData_AD_RS_LC_TC(aDData, rSData, lCDataList, tCDataList, reference));
				else //若失败且还有重试机会，则进行
				{
					if (i < RetryCount)
						System.Threading.Thread.Sleep(RetryTimeSpan);
				}
				#endregion
			}

			// After the last failure only the error code and the exchanges are returned; no result
			// object is passed.
			return new iResponse<AllPressureCalData_AD_RS_LC_TC>(listResult, iErrCode);//若仍未正确执行，则返回
		}
		#endregion


		#region AD校准相关
		/// <summary>
		/// Writes the AD conversion times to the OAV symbol as the enum's integer value in decimal
		/// text. The reply must contain OK.
		/// </summary>
		public iResponse AD_SetAD(ADTimes times)
		{
			string dataSymbol = "OAV";//数据标识符
			List<iResult> listResult = new List<iResult>();
			string returnStr = string.Empty;
			iErrorCode iErrCode = new iErrorCode();

			// default(ADTimes) is refused with Fault4000 before sending.
			if (times == default(ADTimes))
				return new iResponse(listResult, iErrorCode.Fault4000);


			for (int i = 0; i <= RetryCount; ++i)
			{
				iResult result = Execute(ProtocolConst.RWMark.Write, dataSymbol, ((int)times).ToString());

				listResult.Add(result);

				// AnalyseResult fills returnStr and iErrCode from the reply for this symbol. When
				// it returns false, iErrCode already holds its error and the attempt is retried.
				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 4, 3))
				{
					// Reply text without "OK" is counted as a refused write and given Fault3002,
					// which is retried like any other failure.
					if (returnStr.Contains("OK"))
						return new iResponse(listResult);
					else
						iErrCode = iErrorCode.Fault3002;
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			return new iResponse(listResult, iErrCode);
		}

		/// <summary>
		/// Reads the OAV value back and turns it into an ADTimes member.
		/// </summary>
		public iResponse<ADTimes> AD_GetADTimes()
		{
			string dataSymbol = "OAV";//数据标识符
			List<iResult> listResult = new List<iResult>();
			string returnStr = string.Empty;
			iErrorCode iErrCode = new iErrorCode();

			for (int i = 0; i <= RetryCount; ++i)
			{
				iResult result = Execute(ProtocolConst.RWMark.Read, dataSymbol);

				listResult.Add(result);

				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 4, 3))
				{
					int iTmp = -1;

					// Only 1, 2, 4, 8, 16, 32, 64 and 128 are accepted. A reply of "8" maps to
					// EightTimes, while "3" or text that is not a number falls through to
					// Fault3001 and a retry.
					if (int.TryParse(returnStr, out iTmp))
					{
						switch (iTmp)
						{
							case 1:
								return new iResponse<ADTimes>(listResult, ADTimes.OneTime);
							case 2:
								return new iResponse<ADTimes>(listResult, ADTimes.TwoTimes);
							case 4:
								return new iResponse<ADTimes>(listResult, ADTimes.FourTimes);
							case 8:
								return new iResponse<ADTimes>(listResult, ADTimes.EightTimes);
							case 16:
								return new iResponse<ADTimes>(listResult, ADTimes.SixteenTimes);
							case 32:
								return new iResponse<ADTimes>(listResult, ADTimes.ThirtyTwoTimes);
							case 64:
								return new iResponse<ADTimes>(listResult, ADTimes.SixtyFourTimes);
							case 128:
								return new iResponse<ADTimes>(listResult, ADTimes.OneHundredTwentyEightTimes);
						}
					}
					// A reply that was received but could not be turned into a value is given
					// Fault3001.
					iErrCode = iErrorCode.Fault3001;
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			// After all attempts the result is default(ADTimes), the same value AD_SetAD and
			// AD_ResumeAD refuse as input.
			return new iResponse<ADTimes>(listResult, iErrCode, default(ADTimes));
		}

		/// <summary>
		/// Writes the input current to OIS as text from DataConverter.DoubleToICString; no range
		/// check is done here.
		/// </summary>
		public iResponse AD_SetADInputCurrent(double inputCurrent)
		{
			string dataSymbol = "OIS";//数据标识符
			List<iResult> listResult = new List<iResult>();
			string returnStr = string.Empty;
			iErrorCode iErrCode = new iErrorCode();

			for (int i = 0; i <= RetryCount; ++i)
			{
				iResult result = Execute(ProtocolConst.RWMark.Write, dataSymbol,
					DataConverter.DoubleToICString(inputCurrent));

				listResult.Add(result);

				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 4, 3))
				{
					if (returnStr.Contains("OK"))
						return new iResponse(listResult);
					else
						iErrCode = iErrorCode.Fault3002;
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(listResult, iErrCode);
		}

		/// <summary>
		/// Reads OIS and parses it with iAnalyzer.ICStringToDouble; text that does not parse gives
		/// Fault3001.
		/// </summary>
		public iResponse<double> AD_GetADInputCurrent()
		{
			string dataSymbol = "OIS";//数据标识符
			List<iResult> listResult = new List<iResult>();
			string returnStr = string.Empty;
			iErrorCode iErrCode = new iErrorCode();

			for (int i = 0; i <= RetryCount; ++i)
			{
				iResult result = Execute(ProtocolConst.RWMark.Read, dataSymbol);

				listResult.Add(result);

				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 4, 3))
				{
					double dTmp = double.NaN;
					if (iAnalyzer.ICStringToDouble(returnStr, out dTmp))
						return new iResponse<double>(listResult, dTmp);
					else
						iErrCode = iErrorCode.Fault3001;
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			// NaN is the result when every attempt failed.
			return new iResponse<double>(listResult, iErrCode, double.NaN);
		}

		/// <summary>
		/// Sends three fixed commands with base.ExetuteNonQuery: OIAS with 0, then after base.Reset
		/// and a 2 s pause OIA with the input value, then after a 40 s pause OIAS with 1. The
		/// replies are only collected and no error code goes into the response. The calling thread
		/// is blocked for at least 42 seconds.
		/// </summary>
		public iResponse AD_AutoStart(double inputValue)
		{
			List<iResult> listResult = new List<iResult>();
			string returnStr = string.Empty;
			iErrorCode iErrCode = new iErrorCode();

			iResult result = base.ExetuteNonQuery("255:W:OIAS:0");
			listResult.Add(result);
			base.Reset();
			System.Threading.Thread.Sleep(2000);

			iResult result2 = base.ExetuteNonQuery("255:W:OIA:" + DataConverter.DoubleToICString(inputValue));
			listResult.Add(result2);

			System.Threading.Thread.Sleep(1000 * 40);

			iResult result3 = base.ExetuteNonQuery("255:W:OIAS:1");
			listResult.Add(result3);

			return new iResponse(listResult);
		}

		/// <summary>
		/// Writes the OIAS symbol with ":1" appended when isSave is true and ":0" otherwise. The
		/// reply must contain OK.
		/// </summary>
		public iResponse AD_Stop(bool isSave)
		{
			string dataSymbol = "OIAS";//数据标识符
			List<iResult> listResult = new List<iResult>();
			string returnStr = string.Empty;
			iErrorCode iErrCode = new iErrorCode();

			for (int i = 0; i <= RetryCount; ++i)
			{
				iResult result = Execute(ProtocolConst.RWMark.Write, dataSymbol + (isSave ? ":1" : ":0"));

				listResult.Add(result);

				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 4, 3))
				{
					if (returnStr.Contains("OK"))
						return new iResponse(listResult);
					else
						iErrCode = iErrorCode.Fault3002;
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			return new iResponse(listResult, iErrCode);
		}

		/// <summary>
		/// 恢复AD数据
		/// </summary>
		/// <param name="times">AD转换次数</param>
		/// <param name="inputCurrent">校准工装输出的值(单位mA)</param>
		/// <returns>响应</returns>
		public iResponse AD_ResumeAD(ADTimes times, double inputCurrent)
		{
			// Sets the times and the current, reads both back and compares them, repeating the
			// whole sequence on failure.
			List<iResult> listResult = new List<iResult>();
			iErrorCode iErrCode = new iErrorCode();

			if (times == default(ADTimes))
				return new iResponse(listResult, iErrorCode.Fault4000);

			for (int i = 0; i <= RetryCount; ++i)
			{
				#region 1.设定AD转换次数
				bool isOK = true;

				iResponse rsp = AD_SetAD(times);

				listResult.AddRange(rsp.Content);

				if (!rsp.IsCorrect)
				{
					iErrCode = rsp.ErrorCode;
					if (iErrCode == iErrorCode.Fault0000)
						return new iResponse(listResult, rsp.ErrorCode);

					isOK = false;
				}
				#endregion

				#region 2.设定标准输出电流值
				if (isOK)
				{
					rsp = AD_SetADInputCurrent(inputCurrent);

					listResult.AddRange(rsp.Content);

					if (!rsp.IsCorrect)
					{
						iErrCode = rsp.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse(listResult, rsp.ErrorCode);

						isOK = false;
					}
				}
				#endregion

				#region 3.检查设定是否正确
				ADTimes times1 = default(ADTimes);
				double inputCurrent1 = double.NaN;

				if (isOK)
				{
					var rspGet = AD_GetADTimes();
					listResult.AddRange(rspGet.Content);

					if (!rspGet.IsCorrect)
					{
						iErrCode = rspGet.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse(listResult, rspGet.ErrorCode);

						isOK = false;
					}
					else
						times1 = rspGet.Result;
				}

				if (isOK)
				{
					var rspGet = AD_GetADInputCurrent();
					listResult.AddRange(rspGet.Content);

					if (!rspGet.IsCorrect)
					{
						iErrCode = rspGet.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse(listResult, rspGet.ErrorCode);

						isOK = false;
					}
					else
						inputCurrent1 = rspGet.Result;
				}

				if (isOK)
				{
					// Times must match exactly. The current may differ by less than 0.000001 plus
					// 0.01 % of the read-back value: writing 20 and reading 20.0015 passes (0.0015
					// < 0.00200115), while 20.003 fails with Fault5000. If either value is NaN the
					// < test is false, so it counts as a mismatch.
					if (times1 != times
						|| !(Math.Abs(inputCurrent1 - inputCurrent) < 0.000001 + Math.Abs(inputCurrent1 * 0.0001)) //这里允许了有误差
									)
					{
						isOK = false;
						iErrCode = iErrorCode.Fault5000;
					}
				}
				#endregion

				#region 4.可能需要进行的处理
				if (isOK) //若正确则退出
					return new iResponse(listResult);
				else //若失败且还有重试机会，则进行
				{
					if (i < RetryCount)
						System.Threading.Thread.Sleep(RetryTimeSpan);
				}
				#endregion
			}
			return new iResponse(listResult, iErrCode);//若仍未正确执行，则返回
		}
		#endregion

		#region 量程设定相关
		/// <summary>
		/// 开始量程设定模式
		/// </summary>
		/// <returns>响应</returns>
		public iResponse RS_Start()
		{
			// Enters range setting by writing ORS with no value.
			string dataSymbol = "ORS";//数据标识符
			List<iResult> listResult = new List<iResult>();
			string returnStr = string.Empty;
			iErrorCode iErrCode = new iErrorCode();

			for (int i = 0; i <= RetryCount; ++i)
			{
				iResult result = Execute(ProtocolConst.RWMark.Write, dataSymbol);

				listResult.Add(result);

				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 4, 3))
				{
					if (returnStr.Contains("OK"))
						return new iResponse(listResult);
					else
						iErrCode = iErrorCode.Fault3002;
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			return new iResponse(listResult, iErrCode);
		}

		/// <summary>
		/// 安全的开始量程设定模式（最大程度上排除当前所在的模式）
		/// </summary>
		/// <returns>响应</returns>
		public iResponse RS_SafeStart()
		{
			List<iResult> listResult = new List<iResult>();
			iErrorCode iErrCode = new iErrorCode();

			for (int i = 0; i <= RetryCount; ++i)
			{
				// Range setting is left without saving, then a 1 s pause comes before the next
				// command.
				iResponse rsp = RS_Stop(false);
				listResult.AddRange(rsp.Content);
				System.Threading.Thread.Sleep(1000);
				//不需要判断是否成功
				rsp = LC_Stop(false);
				listResult.AddRange(rsp.Content);
				// Only a Fault0000 from LC_Stop ends the method. Other failures of RS_Stop,
				// LC_Stop and TC_Stop are ignored.
				if (!rsp.IsCorrect)
				{
					if (rsp.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(listResult, rsp.ErrorCode);
				}
				System.Threading.Thread.Sleep(1000);
				//不需要判断是否成功
				rsp = TC_Stop(false);
				listResult.AddRange(rsp.Content);

				// The result of the whole method depends only on RS_Start. A failed start repeats
				// all three stop commands before the next start.
				rsp = RS_Start();
				listResult.AddRange(rsp.Content);
				if (rsp.IsCorrect)
					return new iResponse(listResult);
				else
					iErrCode = rsp.ErrorCode;

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(listResult, iErrCode);
		}

		/// <summary>
		/// 设定压力量程上限值（单位KPa）
		/// </summary>
		/// <param name="pressure">压力量程上限值（单位KPa）</param>
		/// <returns>响应（包含返回结果）</returns>
		public iResponse<SetPressureData> RS_SetPressureRangeUpper(double pressure)
		{
			// Writes ORANF with the pressure in kPa text. The reply must hold two fields.
			string dataSymbol = "ORANF";//数据标识符
			List<iResult> listResult = new List<iResult>();
			string[] returnStr = { };
			iErrorCode iErrCode = new iErrorCode();

			for (int i = 0; i <= RetryCount; ++i)
			{
				iResult result = Execute(ProtocolConst.RWMark.Write, dataSymbol,
					DataConverter.DoubleToICString(pressure));

				listResult.Add(result);

				// The array overload yields two reply fields. Field 0 is parsed as the pressure
				// echo and field 1 as the AD value, and both must parse or the attempt gets
				// Fault3002.
				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 5, 3, 2))
				{
					double pressureTmp = double.NaN;
					double adValueTmp = double.NaN;
					if (DataConverter.ICStringToDouble(returnStr[0], out pressureTmp) &&
						DataConverter.ICStringToDouble(returnStr[1], out adValueTmp)
						)
					{
						SetPressureData data = new SetPressureData();
						data.ADValue = adValueTmp;
						data.PressureValue = pressureTmp;

						return new iResponse<SetPressureData>
							(listResult, data);
					}
					else
						iErrCode = iErrorCode.Fault3002;
				}
				else
				{
					// When the reply cannot be analysed, the code goes through the base class's
					// GetDeviceErrorCode before being kept.
					iErrCode = GetDeviceErrorCode(iErrCode.Code);
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse<SetPressureData>(listResult, iErrCode);
		}

		/// <summary>
		/// 设定压力量程下限值（单位KPa
		/// </summary>
		/// <param name="pressure">压力量程下限值（单位KPa）</param>
		/// <returns>响应（包含返回结果）</returns>
		public iResponse<SetPressureData> RS_SetPressureRangeLower(double pressure)
		{
			// Same exchange as the upper limit, using ORANZ.
			string dataSymbol = "ORANZ";//数据标识符
			List<iResult> listResult = new List<iResult>();
			string[] returnStr = { };
			iErrorCode iErrCode = new iErrorCode();

			for (int i = 0; i <= RetryCount; ++i)
			{
				iResult result = Execute(ProtocolConst.RWMark.Write, dataSymbol,
					DataConverter.DoubleToICString(pressure));

				listResult.Add(result);

				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 5, 3, 2))
				{
					double pressureTmp = double.NaN;
					double adValueTmp = double.NaN;
					if (DataConverter.ICStringToDouble(returnStr[0], out pressureTmp) &&
						DataConverter.ICStringToDouble(returnStr[1], out adValueTmp)
						)
					{
						SetPressureData data = new SetPressureData();
						data.ADValue = adValueTmp;
						data.PressureValue = pressureTmp;

						return new iResponse<SetPressureData>
							(listResult, data);
					}
					else
						iErrCode = iErrorCode.Fault3002;
				}
				else
				{
					iErrCode = GetDeviceErrorCode(iErrCode.Code);
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse<SetPressureData>(listResult, iErrCode);
		}

		/// <summary>
		/// 设定量程设定数据
		/// </summary>
		/// <param name="kb">量程设定数据</param>
		/// <returns>响应</returns>
		public iResponse RS_SetRangeSettingData(RangeSettingData kb)
		{
			string dataSymbol = "ORKB";//数据标识符
			List<iResult> listResult = new List<iResult>();
			string returnStr = string.Empty;
			iErrorCode iErrCode = new iErrorCode();

			for (int i = 0; i <= RetryCount; ++i)
			{
				bool isOK = true;

				#region 设定压力量程上限值
				iResponse<SetPressureData> rspPressureSet;

				// The upper limit is converted to kPa before sending, whatever unit the range
				// setting holds.
				var pressureTmp = kb.PRange.Upper.ToUnit(PressureUnit.kPa);
				rspPressureSet = RS_SetPressureRangeUpper(pressureTmp.Value);

				listResult.AddRange(rspPressureSet.Content);

				if (!rspPressureSet.IsCorrect)
				{
					iErrCode = rspPressureSet.ErrorCode;
					if (iErrCode == iErrorCode.Fault0000)
						return new iResponse(listResult, rspPressureSet.ErrorCode);

					isOK = false;
				}
				#endregion

				#region 设定压力量程下限值
				if (isOK)
				{
					// 300 ms pause between the upper and lower limit writes.
					System.Threading.Thread.Sleep(300);
					pressureTmp = kb.PRange.Lower.ToUnit(PressureUnit.kPa);
					rspPressureSet = RS_SetPressureRangeLower(pressureTmp.Value);

					listResult.AddRange(rspPressureSet.Content);

					if (!rspPressureSet.IsCorrect)
					{
						iErrCode = rspPressureSet.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse(listResult, rspPressureSet.ErrorCode);

						isOK = false;
					}
				}
				#endregion

				#region 设定量程设定数据K、B
				if (isOK)
				{
					// ERange.LowerValue becomes the first (k) field and ERange.UpperValue the
					// second (b). Passing the double's text through decimal.Parse with
					// NumberStyles.Float removes exponent form, so 2.5E-05 is sent as 0.000025. A
					// magnitude beyond decimal's range makes decimal.Parse throw.
					string kStr = decimal.Parse(
						kb.ERange.LowerValue.ToString(),
						System.Globalization.NumberStyles.Float).ToString();
					string bStr = decimal.Parse(
						kb.ERange.UpperValue.ToString(),
						System.Globalization.NumberStyles.Float).ToString();

					// k and b go as two fields of one ORKB write.
					iResult result = Execute(ProtocolConst.RWMark.Write, dataSymbol, kStr, bStr);

					listResult.Add(result);

					// If this write fails, the next attempt resends the upper and lower limits as
					// well, not only K and B.
					if (AnalyseResult(out returnStr, out iErrCode,
						result, dataSymbol, 4, 3))
					{
						if (returnStr.Contains("OK"))
							return new iResponse(listResult);
						else
							iErrCode = iErrorCode.Fault3002;
					}
				}
				#endregion

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(listResult, iErrCode);
		}

		/// <summary>
		/// 科学计数法读出来仍不直观，转成小数表示
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private string ConvertDoubleToString(double value)
		{
			// Only text containing "E" is reparsed as a decimal and returned without an exponent.
			// Other text from DoubleToICString is returned as it is.
			string kbStr = DataConverter.DoubleToICString(value);//未除1000的值
			decimal dK = 0.0M;
			//科学计数法转成小数
			if (kbStr.Contains("E"))
			{
				//科学计算法
				dK = decimal.Parse(kbStr, System.Globalization.NumberStyles.Float);
				//科学计数法转成小数
				return dK.ToString();
			}
			else
			{
				return kbStr;
			}
		}
		/// <summary>
		/// 读出量程设定数据
		/// </summary>
		/// <returns>响应（包含返回结果）</returns>
		public iResponse<RangeSettingData> RS_GetRangeSettingData()
		{
			string dataSymbol = "ORKB";//数据标识符
			List<iResult> listResult = new List<iResult>();
			string[] returnStr = { };//所有返回结果
			iErrorCode iErrCode = new iErrorCode();

			for (int i = 0; i <= RetryCount; ++i)
			{
				bool isOK = true;

				#region 获取压力量程
				// The pressure range comes from GetPressureRange. It and the ORKB read must both
				// succeed in the same attempt.
				iResponse<PressureRange> rspGetPressure = GetPressureRange();
				listResult.AddRange(rspGetPressure.Content);
				if (!rspGetPressure.IsCorrect)
				{
					iErrCode = rspGetPressure.ErrorCode;
					if (iErrCode == iErrorCode.Fault0000)
						return new iResponse<RangeSettingData>(listResult, rspGetPressure.ErrorCode);

					isOK = false;
				}
				#endregion

				#region 读出K、B值
				if (isOK)
				{
					iResult result = Execute(ProtocolConst.RWMark.Read, dataSymbol);

					listResult.Add(result);

					if (AnalyseResult(out returnStr, out iErrCode, result, dataSymbol, 5, 3, 2))
					{
						double kVal = double.NaN;
						double bVal = double.NaN;

						double kBase = double.NaN;
						double bBase = double.NaN;

						// Each field is split at 'E' into mantissa and exponent and recombined as
						// mantissa × 10^exponent, so "2.125000E-10" gives 2.125 × 10^-10. A field
						// without 'E' has one part and fails the attempt with Fault3001.
						string[] kTmp = returnStr[0].Split('E');//底数相关，如 -1.0700000E.0 
						string[] bTmp = returnStr[1].Split('E');

						if (kTmp.Length > 1 &&
							iAnalyzer.ICStringToDouble(kTmp[0], out kVal) &&
							iAnalyzer.ICStringToDouble(kTmp[1], out kBase)
							)
							kVal = kVal * Math.Pow(10, kBase);
						else
							isOK = false;

						if (bTmp.Length > 1 &&
							iAnalyzer.ICStringToDouble(bTmp[0], out bVal) &&
							iAnalyzer.ICStringToDouble(bTmp[1], out bBase)
							)
							bVal = bVal * Math.Pow(10, bBase);
						else
							isOK = false;

						// Combines the pressure range read earlier with a VoltageRange in V,
						// passing K first and B second.
						if (isOK)
							return new iResponse<RangeSettingData>(listResult,
								new RangeSettingData(rspGetPressure.Result,
								new VoltageRange(kVal, bVal, VoltageUnit.V)));
						else
							iErrCode = iErrorCode.Fault3001;
					}
				}
				#endregion

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			// RangeSettingData.Empty is the result after the last failure.
			return new iResponse<RangeSettingData>(listResult, iErrCode, RangeSettingData.Empty);
		}

		/// <summary>
		/// Reads only ORKB, without the pressure range. Each field must split at 'E' into exactly
		/// two parseable parts.
		/// </summary>
		public iResponse<RangeSetData> RS_GetKB()
		{
			string dataSymbol = "ORKB";//数据标识符
			List<iResult> listResult = new List<iResult>();
			string[] returnStr = { };
			iErrorCode iErrCode = new iErrorCode();

			for (int i = 0; i <= RetryCount; ++i)
			{
				iResult result = Execute(ProtocolConst.RWMark.Read, dataSymbol);

				listResult.Add(result);

				if (AnalyseResult(out returnStr, out iErrCode, result, dataSymbol, 5, 3, 2))
				{
					string[] kbVal = returnStr[0].Split('E');//2.125000E-10
					string[] kbBase = returnStr[1].Split('E');//5.000000000E.0

					double kb1Value = double.NaN;
					double kb2Value = double.NaN;
					double kb1Base = double.NaN;
					double kb2Base = double.NaN;

					if (kbVal.Length == 2 &&
						iAnalyzer.ICStringToDouble(kbVal[0], out kb1Value) &&
						iAnalyzer.ICStringToDouble(kbVal[1], out kb1Base) &&

						kbBase.Length == 2 &&
						iAnalyzer.ICStringToDouble(kbBase[0], out kb2Value) &&
						iAnalyzer.ICStringToDouble(kbBase[1], out kb2Base)
						)
					{
						RangeSetData data = new RangeSetData();

						data.KValue = kb1Value * Math.Pow(10, kb1Base);
						data.BValue = kb2Value * Math.Pow(10, kb2Base);

						return new iResponse<RangeSetData>(listResult, data);
					}
					else
						iErrCode = iErrorCode.Fault3001;
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse<RangeSetData>(listResult, iErrCode);
		}

		/// <summary>
		/// Writes K and B with the same decimal formatting as RS_SetRangeSettingData. The reply is
		/// read with the one-field array overload, and that field must contain OK.
		/// </summary>
		public iResponse RS_SetKB(RangeSetData item)
		{
			string dataSymbol = "ORKB";//数据标识符
			List<iResult> listResult = new List<iResult>();
			string[] returnStr = { };
			iErrorCode iErrCode = new iErrorCode();

			for (int i = 0; i <= RetryCount; ++i)
			{
				string kb1Str = decimal.Parse(item.KValue.ToString(),
					System.Globalization.NumberStyles.Float).ToString();
				string kb2Str = decimal.Parse(item.BValue.ToString(),
					System.Globalization.NumberStyles.Float).ToString();

				iResult result = Execute(ProtocolConst.RWMark.Write, dataSymbol, kb1Str, kb2Str);

				listResult.Add(result);

				if (AnalyseResult(out returnStr, out iErrCode, result, dataSymbol, 4, 3, 1))
				{
					if (returnStr[0].Contains("OK"))
						return new iResponse(listResult);
					else
						iErrCode = iErrorCode.Fault3002;
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(listResult, iErrCode);
		}

		/// <summary>
		/// 停止量程设定
		/// </summary>
		/// <param name="isSave">是否保存设定数据</param>
		/// <returns>响应</returns>
		public iResponse RS_Stop(bool isSave)
		{
			// OROK ends range setting with saving and ORNO ends it without saving.
			string dataSymbol1 = "OROK";//数据标识符，确认
			string dataSymbol2 = "ORNO";//数据标识符，取消
			List<iResult> listResult = new List<iResult>();
			string returnStr = string.Empty;
			iErrorCode iErrCode = new iErrorCode();

			for (int i = 0; i <= RetryCount; ++i)
			{
				//dataSymbol1表式保存设定值并退出量程设定
				//dataSymbol2表式不保存设定值直接退出量程设定

				iResult result = Execute(ProtocolConst.RWMark.Write, isSave ? dataSymbol1 : dataSymbol2);

				listResult.Add(result);

				// The reply is analysed against OROK first and, if that fails, against ORNO.
				// Either echo is accepted, and on failure the error from the ORNO analysis is
				// kept.
				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol1, 4, 3))
				{
					if (returnStr.Contains("OK"))
						return new iResponse(listResult);
					else
						iErrCode = iErrorCode.Fault3002;
				}
				else if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol2, 4, 3))
				{
					if (returnStr.Contains("OK"))
						return new iResponse(listResult);
					else
						iErrCode = iErrorCode.Fault3002;
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(listResult, iErrCode);
		}

		/// <summary>
		/// 安全的停止量程设定
		/// </summary>
		/// <returns>响应</returns>
		public iResponse RS_SafeStopAndSave()
		{
			List<iResult> listResult = new List<iResult>();
			iErrorCode iErrCode = new iErrorCode();

			for (int i = 0; i <= RetryCount; ++i)
			{
				bool isOK = true;

				// Stops with saving, enters range setting again and leaves it without saving. All
				// three must succeed in one attempt, and a failure restarts at the saving stop.
				iResponse rsp = RS_Stop(true);
				listResult.AddRange(rsp.Content);
				if (!rsp.IsCorrect)
				{
					iErrCode = rsp.ErrorCode;
					if (iErrCode == iErrorCode.Fault0000)
						return new iResponse(listResult, rsp.ErrorCode);

					isOK = false;
				}

				if (isOK)
				{
					rsp = RS_Start();
					listResult.AddRange(rsp.Content);
					if (!rsp.IsCorrect)
					{
						iErrCode = rsp.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse(listResult, rsp.ErrorCode);

						isOK = false;
					}
				}

				if (isOK)
				{
					rsp = RS_Stop(false);
					listResult.AddRange(rsp.Content);
					if (!rsp.IsCorrect)
					{
						iErrCode = rsp.ErrorCode;
						if (iErrCode == iErrorCode.Fault0000)
							return new iResponse(listResult, rsp.ErrorCode);

						isOK = false;
					}
				}

				if (isOK)
					return new iResponse(listResult);

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			return new iResponse(listResult, iErrCode);
		}
		#endregion

		#region 直线校正
		public iResponse LC_IsContainsLCData()
		{
			// Reads OLSUM and expects two fields. A second field of "1" is success; any other
			// value returns Fault3003 at once without retrying.
			string dataSymbol = "OLSUM";
			List<iResult> listResult = new List<iResult>();
			string[] returnStr = { };
			iErrorCode iErrCode = new iErrorCode();
			for (int i = 0; i <= RetryCount; ++i)
			{
				iResult result = Execute(ProtocolConst.RWMark.Read, dataSymbol);
				listResult.Add(result);
				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 5, 3, 2))
				{
					if (returnStr[1] == "1")
						return new iResponse(listResult);
					else
						return new iResponse(listResult, iErrorCode.Fault3003);
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			return new iResponse(listResult, iErrCode);
		}

		/// <summary>
		/// 开始直线校正
		/// </summary>
		/// <returns>响应</returns>
		public iResponse LC_Start()
		{
			// Enters linear correction by writing OLS with no value.
			string dataSymbol = "OLS";//数据标识符
			List<iResult> listResult = new List<iResult>();
			string returnStr = string.Empty;
			iErrorCode iErrCode = new iErrorCode();

			for (int i = 0; i <= RetryCount; ++i)
			{
				iResult result = Execute(ProtocolConst.RWMark.Write, dataSymbol);

				listResult.Add(result);

				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 4, 3))
				{
					if (returnStr.Contains("OK"))
						return new iResponse(listResult);
					else
						iErrCode = iErrorCode.Fault3002;
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			return new iResponse(listResult, iErrCode);
		}

		public iResponse LC_SafeStart()
		{
			// Same stop sequence as RS_SafeStart, ending with LC_Start instead.
			List<iResult> listResult = new List<iResult>();
			iErrorCode iErrCode = new iErrorCode();

			for (int i = 0; i <= RetryCount; ++i)
			{
				iResponse rsp = RS_Stop(false);
				listResult.AddRange(rsp.Content);
				System.Threading.Thread.Sleep(1000);
				//不需要判断是否成功
				rsp = LC_Stop(false);
				listResult.AddRange(rsp.Content);
				if (!rsp.IsCorrect)
				{
					if (rsp.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(listResult, rsp.ErrorCode);
				}
				System.Threading.Thread.Sleep(1000);
				//不需要判断是否成功
				rsp = TC_Stop(false);
				listResult.AddRange(rsp.Content);

				rsp = LC_Start();
				listResult.AddRange(rsp.Content);
				if (rsp.IsCorrect)
					return new iResponse(listResult);
				else
					iErrCode = rsp.ErrorCode;

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			return new iResponse(listResult, iErrCode);
		}

		/// <summary>
		/// 设定校准点数（不应超过量程点数）
		/// </summary>
		/// <param name="count">校准点数</param>
		/// <returns>响应</returns>
		public iResponse LC_SetCount(int count)
		{
			string dataSymbol = "OLSUM";//数据标识符
			List<iResult> listResult = new List<iResult>();
			string returnStr = string.Empty;
			iErrorCode iErrCode = new iErrorCode();

			// A count below 1 is refused with Fault4000; no upper bound is checked.
			if (count < 1)
				return new iResponse(listResult, iErrorCode.Fault4000);

			for (int i = 0; i <= RetryCount; ++i)
			{
				iResult result = Execute(ProtocolConst.RWMark.Write, dataSymbol, count.ToString());

				listResult.Add(result);

				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 4, 3))
				{
					if (returnStr.Contains("OK"))
					{
						return new iResponse(listResult);
					}
					else
						iErrCode = iErrorCode.Fault3002;
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(listResult, iErrCode);
		}

		/// <summary>
		/// 读出校准点数（若返回的校准点数为0为有问题）
		/// </summary>
		/// <returns>响应（包含读出的结果，结果大于1）</returns>
		public iResponse<int> LC_GetCount()
		{
			string dataSymbol = "OLSUM";//数据标识符
			List<iResult> listResult = new List<iResult>();

			string[] returnStr = { };//所有返回结果
			iErrorCode iErrCode = new iErrorCode();
			for (int i = 0; i <= RetryCount; ++i)
			{
				iResult result = Execute(ProtocolConst.RWMark.Read, dataSymbol);

				listResult.Add(result);

				// Reads OLSUM through the one-field overload. -1 is passed as fallback to
				// GetIntValue, so only a positive count is accepted; 0 or text that does not parse
				// gives Fault3001.
				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 4, 3, 1))
				{
					int iTmp = iAnalyzer.GetIntValue(returnStr[0], -1);
					if (iTmp > 0)
						return new iResponse<int>(listResult, iTmp);
					else
						iErrCode = iErrorCode.Fault3001;
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			return new iResponse<int>(listResult, iErrCode);
		}

		/// <summary>
		/// 设定直线校正数据（一次只能发送一组）
		/// </summary>
		/// <param name="lcData">直线校正数据</param>
		/// <returns>响应</returns>
		public iResponse LC_SetOneData(LinearCorrectionData lcData)
		{
			string dataSymbol = "OLRAM";//数据标识符
			List<iResult> listResult = new List<iResult>();
			string returnStr = string.Empty;
			iErrorCode iErrCode = new iErrorCode();

			// An empty point is refused with Fault4000.
			if (lcData.IsEmpty())
				return new iResponse(listResult, iErrorCode.Fault4000);

			for (int i = 0; i <= RetryCount; ++i)
			{
				// Sends the point's Index and both pressures converted to kPa and rounded by
				// FixedLengthRoundToString to 6. The unit stored in the point is not sent.
				iResult result = Execute(ProtocolConst.RWMark.Write, dataSymbol,
					lcData.Index.ToString(),
					//压力应转成KPa
					iAnalyzer.FixedLengthRoundToString(lcData.Standard.ToUnit(PressureUnit.kPa).Value, 6),
					iAnalyzer.FixedLengthRoundToString(lcData.Measure.ToUnit(PressureUnit.kPa).Value, 6));

				listResult.Add(result);

				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 4, 3))
				{
					if (returnStr.Contains("OK"))
						return new iResponse(listResult);
					else
						iErrCode = iErrorCode.Fault3002;
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			return new iResponse(listResult, iErrCode);
		}

		/// <summary>
		/// 读出直线校正数据（一次只能读出一组）
		/// </summary>
		/// <param name="index">校正点编号（注意此编号不是在执行直线校准流程中所点击的按钮编号）</param>
		/// <returns></returns>
		public iResponse<LinearCorrectionData> LC_GetOneData(int index)
		{
			string dataSymbol = "OLRAM";//数据标识符
			List<iResult> listResult = new List<iResult>();
			string[] returnStr = { };
			iErrorCode iErrCode = new iErrorCode();
			// Indexes start at 1; 0 or less is refused with Fault4000.
			if (index < 1)
				return new iResponse<LinearCorrectionData>(listResult, iErrorCode.Fault4000);

			for (int i = 0; i <= RetryCount; ++i)
			{
				iResult result = Execute(ProtocolConst.RWMark.Read, dataSymbol, index.ToString());
				listResult.Add(result);

				// First tries the four-field layout: index, standard value, measured value, unit.
				// The echoed index must equal the one requested; a different index or a value that
				// does not parse gives Fault3001 and a retry.
				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 7, 3, 4))
				{
					//有时返回的格式不一致如“1B000001K,		0.00000000,		-57.7215096,		KPa”
					//最后一个数据的长度不一样，有数据，有一个空格分开
					int i1 = iAnalyzer.GetIntValue(returnStr[0], -1);
					if (i1 == index) //从1开始
					{
						double v1 = double.NaN, v2 = double.NaN;
						Unit unit = Unit.unknown;
						if (iAnalyzer.ICStringToDouble(returnStr[1], out v1) &&
							iAnalyzer.ICStringToDouble(returnStr[2], out v2) &&
							PressureUnit.TryParse(returnStr[3], out unit)) //压力单位为KPa
							return new iResponse<LinearCorrectionData>(listResult,
								new LinearCorrectionData(index, v1, v2, unit));
					}

					iErrCode = iErrorCode.Fault3001;
				}
				else if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 5, 3, 2)) //这里仅是为了兼容DVC-0A样机和上一个防止错误（这是以后用户提出来的问题）
				{
					// Two-field layout: each field is a number followed directly by its unit.
					double v1 = double.NaN, v2 = double.NaN;
					Unit unit = Unit.unknown;

					#region 从数据中提取数据（数据没有分隔符）
					int index1 = 0;//第一组数据中第几个数据是数字
					// Scans back to the last digit. Everything up to it is the number and the rest
					// is the unit, so "-57.7215096KPa" splits into "-57.7215096" and "KPa". With
					// no digit the index ends at -1, leaving an empty number and the whole text as
					// the unit.
					for (index1 = returnStr[0].Length - 1; index1 >= 0; index1--)
						if (returnStr[0][index1] >= '0' && returnStr[0][index1] <= '9')
							break;

					int index2 = 0;//第二组数据中第几个数据是数字
					for (index2 = returnStr[1].Length - 1; index2 >= 0; index2--)
						if (returnStr[1][index2] >= '0' && returnStr[1][index2] <= '9')
							break;


					string pressureLinearity = returnStr[0].Substring(0, index1 + 1);//压力校正值
					string pressureLinearityUnit = returnStr[0].Substring(index1 + 1);//压力校正值单位

					string pressureValue = returnStr[1].Substring(0, index2 + 1);//被测量的压力值
					string pressureUnit = returnStr[1].Substring(index2 + 1);//被测量的压力值单位
					#endregion

					// Both fields must carry the same unit text. The two values go to
					// LinearCorrectionData in the same order as in the four-field branch.
					if (pressureLinearityUnit == pressureUnit &&
						iAnalyzer.ICStringToDouble(pressureLinearity, out v1) &&
							iAnalyzer.ICStringToDouble(pressureValue, out v2) &&
							PressureUnit.TryParse(pressureLinearityUnit, out unit)) //压力单位为KPa
						return new iResponse<LinearCorrectionData>(listResult,
							new LinearCorrectionData(index, v1, v2, unit));

					iErrCode = iErrorCode.Fault3001;
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			return new iResponse<LinearCorrectionData>(listResult, iErrCode);
		}

		/// <summary>
		/// 设定所有直线校正数据
		/// </summary>
		/// <param name="lcDataList">直线校正数据列表</param>
		/// <returns>响应</returns>
		public iResponse LC_SetAllData(List<LinearCorrectionData> lcDataList)
		{
			List<iResult> listResult = new List<iResult>();
			iErrorCode iErrCode = new iErrorCode();

			if (lcDataList == null || lcDataList.Count == 0)
				return new iResponse(listResult, iErrorCode.Fault4000);

			for (int i = 0; i <= RetryCount; ++i)
			{
				bool isOK = true;
				// 300 ms pauses come before the count write and before each point write.
				System.Threading.Thread.Sleep(300);
				// The count is sent before any point, and every retry starts again from the count.
				iResponse rsp = LC_SetCount(lcDataList.Count);

				listResult.AddRange(rsp.Content);

				if (!rsp.IsCorrect)
				{
					iErrCode = rsp.ErrorCode;
					if (iErrCode == iErrorCode.Fault0000)
						return new iResponse(listResult, rsp.ErrorCode);

					isOK = false;
				}

				// Points are sent in list order. The first failure leaves the later points unsent
				// for this attempt.
				for (int k = 0; k < lcDataList.Count; k++)
				{
					if (isOK)
					{
						System.Threading.Thread.Sleep(300);
						rsp = LC_SetOneData(lcDataList[k]);

						listResult.AddRange(rsp.Content);

						if (!rsp.IsCorrect)
						{
							iErrCode = rsp.ErrorCode;
							if (iErrCode == iErrorCode.Fault0000)
								return new iResponse(listResult, rsp.ErrorCode);

							isOK = false;
						}
					}
					else
						break;
				}

				if (isOK)
					return new iResponse(listResult);

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(listResult, iErrCode);
		}

		/// <summary>
		/// 读出所有直线校正数据
		/// </summary>
		/// <returns>响应（包含读出的结果）</returns>
		public iResponse<List<LinearCorrectionData>> LC_GetAllData()
		{
			List<iResult> listResult = new List<iResult>();
			iErrorCode iErrCode = new iErrorCode();

			List<LinearCorrectionData> lcDataList = new List<LinearCorrectionData>();
			int iCount = 0;

			#region 读出点数
			string dataSymbol = "OLSUM";//数据标识符
			string[] returnStr = { };//所有返回结果
			string singleReturnStr = string.Empty;

			// This read has its own counter. The loop exits on a positive count, and after
			// RetryCount + 1 failed reads it returns Fault3003 with an empty list.
			int i = 0;//重试次数
			while (true)
			{
				iResult result = Execute(ProtocolConst.RWMark.Read, dataSymbol);

				listResult.Add(result);

				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 5, 3, 2))
				{
					// In a two-field reply the count is taken only when the second field is "1". A
					// one-field reply's value is used as the count directly.
					if (returnStr[1] == "1")
					{
						iCount = iAnalyzer.GetIntValue(returnStr[0], -1);
						if (iCount > 0)
							break;
					}
				}
				else if (AnalyseResult(out singleReturnStr, out iErrCode,
							result, dataSymbol, 4, 3)) 
				{
					iCount = iAnalyzer.GetIntValue(singleReturnStr, -1);
					if (iCount > 0)
						break;
				}

				i++;
				if (i > RetryCount)
					return new iResponse<List<LinearCorrectionData>>
						(listResult, iErrorCode.Fault3003, lcDataList);
				System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			#endregion

			#region 读出每个点的数据
			// Points are read from 1 to the count. The first failed point returns its error code,
			// and the points already read are not returned.
			for (int j = 1; j <= iCount; j++)
			{
				var rsp = LC_GetOneData(j);

				listResult.AddRange(rsp.Content);

				if (rsp.IsCorrect)
				{
					lcDataList.Add(rsp.Result);
				}
				else
				{
					return new iResponse<List<LinearCorrectionData>>(listResult, rsp.ErrorCode);
				}
			}

			return new iResponse<List<LinearCorrectionData>>(listResult, lcDataList);
			#endregion
		}

		/// <summary>
		/// 停止直线校正
		/// </summary>
		/// <param name="isSave">是否保存设定数据</param>
		/// <returns>响应</returns>
		public iResponse LC_Stop(bool isSave)
		{
			// Ends linear correction by writing OLE with no value; isSave does not change what is
			// sent.
			string ling = "OLE"; //输入多个点不做直流校正的设备可以不带命名要求
			List<iResult> listResult = new List<iResult>();
			string returnStr = string.Empty;
			iErrorCode iErrCode = new iErrorCode();

			for (int i = 0; i <= RetryCount; ++i)
			{
				iResult result = Execute(ProtocolConst.RWMark.Write, ling);

				listResult.Add(result);

				if (AnalyseResult(out returnStr, out iErrCode,
					result, ling, 4, 3))
				{
					if (returnStr.Contains("OK"))
						return new iResponse(listResult);
					else
						iErrCode = iErrorCode.Fault3002;
				}
				else if (iErrCode.Code == "1001")// Error 1001: Illegal RS param（用于输入多个点的仪器没有“OLE”这个指令，但返回“1001”是正常的）
				{
					return new iResponse(listResult);
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			return new iResponse(listResult, iErrCode);
		}

		/// <summary>
		/// 停止直线校正
		/// </summary>
		/// <returns>响应</returns>
		public iResponse ExitCorrectLinear()
		{
			List<iResult> listResult = new List<iResult>();
			iErrorCode iErrCode = new iErrorCode();


			string dataSymbol = "OLSAV";//数据标识符，此模式可用于保存数据与不保存数据的情况下(0:不保存(OFF) 1:保存(ON))

			for (int i = 0; i <= RetryCount; ++i)
			{
				#region 恢复保存状态

				// Writes 0 to OLSAV. Unlike the other writes, the trimmed reply must be exactly
				// "OK".
				iResult result = Execute(ProtocolConst.RWMark.Write, dataSymbol, "0");
				
				listResult.Add(result);

				string returnStr = string.Empty;
				if (AnalyseResult(out returnStr, out iErrCode, result, dataSymbol, 4, 3))
				{
					if (returnStr.Trim() == "OK")
						return new iResponse(listResult);
					else
						iErrCode = iErrorCode.Fault3002;
				}
				#endregion

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			return new iResponse(listResult, iErrCode);
		}
		#endregion

		#region 温补修正
		public iResponse TC_IsContainsLCData()
		{
			// Reads OTSR and expects three reply fields.
			string dataSymbol = "OTSR";
			List<iResult> listResult = new List<iResult>();
			string[] returnStr = { };
			iErrorCode iErrCode = new iErrorCode();
			for (int i = 0; i <= RetryCount; ++i)
			{
				iResult result = Execute(ProtocolConst.RWMark.Read, dataSymbol);
				listResult.Add(result);
				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 6, 3, 3))
				{
					// The third field is "1" when temperature compensation data is present. Any
					// other value gives Fault3003 without a retry.
					if (returnStr[2] == "1")
						return new iResponse(listResult);
					else
						return new iResponse(listResult, iErrorCode.Fault3003);
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			return new iResponse(listResult, iErrCode);
		}
		
		/// <summary>
		/// 开始温度补偿修正
		/// </summary>
		/// <returns>响应</returns>
		public iResponse TC_Start()
		{
			// Enters temperature compensation by writing OTS with no value.
			string dataSymbol = "OTS";//数据标识符
			List<iResult> listResult = new List<iResult>();
			string returnStr = string.Empty;
			iErrorCode iErrCode = new iErrorCode();

			for (int i = 0; i <= RetryCount; ++i)
			{
				iResult result = Execute(ProtocolConst.RWMark.Write, dataSymbol);

				listResult.Add(result);

				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 4, 3))
				{
					if (returnStr.Contains("OK"))
						return new iResponse(listResult);
					else
						iErrCode = iErrorCode.Fault3002;
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			return new iResponse(listResult, iErrCode);
		}

		public iResponse TC_SafeStart()
		{
			// Same stop sequence as RS_SafeStart, ending with TC_Start instead.
			List<iResult> listResult = new List<iResult>();
			iErrorCode iErrCode = new iErrorCode();

			for (int i = 0; i <= RetryCount; ++i)
			{
				iResponse rsp = RS_Stop(false);
				listResult.AddRange(rsp.Content);
				System.Threading.Thread.Sleep(1000);
				//不需要判断是否成功
				rsp = LC_Stop(false);
				listResult.AddRange(rsp.Content);
				if (!rsp.IsCorrect)
				{
					if (rsp.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(listResult, rsp.ErrorCode);
				}
				System.Threading.Thread.Sleep(1000);
				//不需要判断是否成功
				rsp = TC_Stop(false);
				listResult.AddRange(rsp.Content);

				rsp = TC_Start();
				listResult.AddRange(rsp.Content);
				if (rsp.IsCorrect)
					return new iResponse(listResult);
				else
					iErrCode = rsp.ErrorCode;

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			return new iResponse(listResult, iErrCode);
		}
        
		/// <summary>
		/// 设定校准点数和基准编号
		/// </summary>
		/// <param name="count">校准点数</param>
		/// <param name="reference">基准温度的索引编号</param>
		/// <returns>响应</returns>
		public iResponse TC_SetCountAndReference(int count, int reference)
		{
			string dataSymbol = "OTSR";//数据标识符
			List<iResult> listResult = new List<iResult>();
			string returnStr = string.Empty;
			iErrorCode iErrCode = new iErrorCode();

			// Needs count ≥ 1 and 1 ≤ reference ≤ count; count 5 with reference 6 gives Fault4000
			// without sending.
			if (count < 1 || reference < 1 || reference > count)
				return new iResponse(listResult, iErrorCode.Fault4000);

			for (int i = 0; i <= RetryCount; ++i)
			{
				// Both values go in one OTSR write, count first.
				iResult result = Execute(ProtocolConst.RWMark.Write, dataSymbol,
					count.ToString(), reference.ToString());

				listResult.Add(result);

				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 4, 3))
				{
					if (returnStr.Contains("OK"))
					{
						return new iResponse(listResult);
					}
					else
						iErrCode = iErrorCode.Fault3002;
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(listResult, iErrCode);
		}

		/// <summary>
		/// 读出校准点数（若校准点数为0，则为有问题）
		/// </summary>
		/// <returns>响应（包含读出的结果，结果大于1）</returns>
		public iResponse<int> TC_GetCount()
		{
			string dataSymbol = "OTSR";//数据标识符
			List<iResult> listResult = new List<iResult>();

			string[] returnStr = { };//所有返回结果
			iErrorCode iErrCode = new iErrorCode();
			for (int i = 0; i <= RetryCount; ++i)
			{
				iResult result = Execute(ProtocolConst.RWMark.Read, dataSymbol);

				listResult.Add(result);

				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 5, 3, 2))
				{
					// Takes the first OTSR field as the count; only a positive value is accepted,
					// and the reference field is not checked here.
					int iTmp = iAnalyzer.GetIntValue(returnStr[0], -1);
					if (iTmp > 0)
						return new iResponse<int>(listResult, iTmp);
					else
						iErrCode = iErrorCode.Fault3001;
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			return new iResponse<int>(listResult, iErrCode);
		}

		/// <summary>
		/// 读出基准编号
		/// </summary>
		/// <returns>响应（包含读出的结果）</returns>
		public iResponse<int> TC_GetReference()
		{
			string dataSymbol = "OTSR";//数据标识符
			List<iResult> listResult = new List<iResult>();

			string[] returnStr = { };//所有返回结果
			iErrorCode iErrCode = new iErrorCode();
			for (int i = 0; i <= RetryCount; ++i)
			{
				iResult result = Execute(ProtocolConst.RWMark.Read, dataSymbol);

				listResult.Add(result);

				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 5, 3, 2))
				{
					// Takes the second OTSR field as the reference; only a positive value is
					// accepted, and it is not checked against the count.
					int iTmp = iAnalyzer.GetIntValue(returnStr[1], -1);
					if (iTmp > 0)
						return new iResponse<int>(listResult, iTmp);
					else
						iErrCode = iErrorCode.Fault3001;
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			return new iResponse<int>(listResult, iErrCode);
		}

		/// <summary>
		/// 设定温度补偿数据（一次只能发送一组）
		/// </summary>
		/// <param name="tcData">温度补偿数据</param>
		/// <returns>响应</returns>
		public iResponse TC_SetOneData(TemperatureCompensationData tcData)
		{
			string dataSymbol = "OTRAM";//数据标识符
			List<iResult> listResult = new List<iResult>();
			string returnStr = string.Empty;
			iErrorCode iErrCode = new iErrorCode();

			// An empty point is refused with Fault4000.
			if (tcData.IsEmpty())
				return new iResponse(listResult, iErrorCode.Fault4000);

			for (int i = 0; i <= RetryCount; ++i)
			{
				// The temperature is sent with two decimals. Upper, Lower and Middle are converted
				// to kPa, rounded to 6 and sent in that order.
				iResult result = Execute(ProtocolConst.RWMark.Write, dataSymbol,
					tcData.Index.ToString(),
					DataConverter.DoubleToICString(tcData.Temperature, 2),//温度使用小数点后两位表示
																		  //压力应转成KPa
					iAnalyzer.FixedLengthRoundToString(tcData.Upper.ToUnit(PressureUnit.kPa).Value,
						6),
					iAnalyzer.FixedLengthRoundToString(tcData.Lower.ToUnit(PressureUnit.kPa).Value,
						6),
					iAnalyzer.FixedLengthRoundToString(tcData.Middle.ToUnit(PressureUnit.kPa).Value,
						6)
					);

				listResult.Add(result);

				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 4, 3))
				{
					if (returnStr.Contains("OK"))
						return new iResponse(listResult);
					else
						iErrCode = iErrorCode.Fault3002;
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			return new iResponse(listResult, iErrCode);
		}

		/// <summary>
		/// 读出温度补偿数据（一次只能读出一组）
		/// </summary>
		/// <param name="index">校正点编号（注意此编号不是在执行温补流程中所点击的按钮编号）</param>
		/// <returns>响应</returns>
		public iResponse<TemperatureCompensationData> TC_GetOneData(int index)
		{
			string dataSymbol = "OTRAM";//数据标识符
			List<iResult> listResult = new List<iResult>();
			string[] returnStr = { };
			iErrorCode iErrCode = new iErrorCode();

			if (index < 1)
				return new iResponse<TemperatureCompensationData>(listResult, iErrorCode.Fault4000);

			// If the range can't be read, the method fails before any point is read.
			Unit unit = Unit.unknown;
			// The range setting is read once per call, before the point read loop starts.
			iResponse<RangeSettingData> rSDataRsp = RS_GetRangeSettingData();
			listResult.AddRange(rSDataRsp.Content);

			if (rSDataRsp.IsCorrect)
				unit = rSDataRsp.Result.PRange.Unit;
			else
				return new iResponse<TemperatureCompensationData>(listResult, rSDataRsp.ErrorCode);

			for (int i = 0; i <= RetryCount; ++i)
			{
				iResult result = Execute(ProtocolConst.RWMark.Read, dataSymbol, index.ToString());
				listResult.Add(result);

				// Five-field layout: index, temperature, upper, lower, middle. The echoed index
				// must match, and the result is built in kPa whatever unit text the reply carries.
				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 8, 3, 5))
				{
					//有时返回的格式不一致如：
					//"1B0022.15C000000101		,  0.00000000		, -57.7215096"
					//"1B0022.15C000000101		,  -95.96430 mbar	,  -6.44114548"

					int i1 = iAnalyzer.GetIntValue(returnStr[0], -1);
					if (i1 == index) //从1开始
					{
						double vTem = double.NaN, vU = double.NaN, vL = double.NaN, vM = double.NaN;
						if (iAnalyzer.ICStringToDouble(returnStr[1], out vTem) &&
							iAnalyzer.ICStringToDouble(returnStr[2], out vU) &&
							iAnalyzer.ICStringToDouble(returnStr[3], out vL) &&
							iAnalyzer.ICStringToDouble(returnStr[4], out vM))
							return new iResponse<TemperatureCompensationData>(listResult,
								new TemperatureCompensationData(index, vTem, vU, vL, vM, PressureUnit.kPa));//单位为KPa
					}
					iErrCode = iErrorCode.Fault3001;
				}
				else if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 7, 3, 4)) //另一种格式
				{
					// Four-field layout without an index: temperature, upper with unit, middle
					// with unit, lower. Numbers are cut at the last digit as in LC_GetOneData, and
					// the units of the upper and middle fields must match.
					double vTem = double.NaN, vU = double.NaN, vL = double.NaN, vM = double.NaN;

					#region 提取数据   
					int index1 = 0;//第一组数据中第几个数据是数字
					for (index1 = returnStr[0].Length - 1; index1 >= 0; index1--)
						if (returnStr[0][index1] >= '0' && returnStr[0][index1] <= '9')
							break;

					int index2 = 0;//第二组数据中第几个数据是数字
					for (index2 = returnStr[1].Length - 1; index2 >= 0; index2--)
						if (returnStr[1][index2] >= '0' && returnStr[1][index2] <= '9')
							break;

					int index3 = 0;//第三组数据中第几个数据是数字
					for (index3 = returnStr[2].Length - 1; index3 >= 0; index3--)
						if (returnStr[2][index3] >= '0' && returnStr[2][index3] <= '9')
							break;

					int index4 = 0;//第四组数据中第几个数据是数字
					for (index4 = returnStr[3].Length - 1; index4 >= 0; index4--)
						if (returnStr[3][index4] >= '0' && returnStr[3][index4] <= '9')
							break;

					// Any text after the temperature's last digit is dropped and not checked.
					string tem = returnStr[0].Substring(0, index1 + 1);

					string u = returnStr[1].Substring(0, index2 + 1);
					string pressureUnit1 = returnStr[1].Substring(index2 + 1);

					string m = returnStr[2].Substring(0, index3 + 1);
					string pressureUnit2 = returnStr[2].Substring(index3 + 1);
					string l = returnStr[3].Substring(0, index4 + 1);
					#endregion   

					if (pressureUnit1 == pressureUnit2 &&
						iAnalyzer.ICStringToDouble(tem, out vTem) &&
							iAnalyzer.ICStringToDouble(u, out vU) &&
							iAnalyzer.ICStringToDouble(m, out vM) &&
							iAnalyzer.ICStringToDouble(l, out vL) &&
							PressureUnit.TryParse(pressureUnit1, out unit))
						return new iResponse<TemperatureCompensationData>(listResult,
							new TemperatureCompensationData(index, vTem, vU, vL, vM, unit));

					iErrCode = iErrorCode.Fault3001;
				}
				//还有一种格式“01.9886800K		,    0.00000000KPa, -57.7214981KPa”最后一个数据的后面没有空格
				else if (AnalyseResult(out returnStr, out iErrCode, result, dataSymbol, 6, 3, 3))
				{
					// Three-field layout where each field ends in unit text. The units of the
					// second and third fields must match, and the three numbers go in field order
					// to the five-argument constructor with the parsed unit.
					double v1 = double.NaN, v2 = double.NaN, v3 = double.NaN;
					#region 从数据中提取数据（数据没有分隔符）
					int index1 = 0;//第一组数据中第几个数据是数字
					for (index1 = returnStr[0].Length - 1; index1 >= 0; index1--)
						if (returnStr[0][index1] >= '0' && returnStr[0][index1] <= '9') 
							break;

					int index2 = 0;//第二组数据中第几个数据是数字
					for (index2 = returnStr[1].Length - 1; index2 >= 0; index2--)
						if (returnStr[1][index2] >= '0' && returnStr[1][index2] <= '9')
							break;

					int index3 = 0;//第三组数据中第几个数据是数字
					for (index3 = returnStr[2].Length - 1; index3 >= 0; index3--)
						if (returnStr[2][index3] >= '0' && returnStr[2][index3] <= '9')
							break;


					// Text after the first field's last digit is dropped and not checked.
					string pressureLinearity = returnStr[0].Substring(0, index1 + 1);

					string pressureValue = returnStr[1].Substring(0, index2 + 1);
					string pressureUnit = returnStr[1].Substring(index2 + 1);

					string tem = returnStr[2].Substring(0, index3 + 1);
					string temUnit = returnStr[2].Substring(index3 + 1);
					#endregion

					if (pressureUnit == temUnit &&
						iAnalyzer.ICStringToDouble(pressureLinearity, out v1) &&
							iAnalyzer.ICStringToDouble(pressureValue, out v2) &&
							iAnalyzer.ICStringToDouble(tem, out v3) &&
							PressureUnit.TryParse(pressureUnit, out unit))
						return new iResponse<TemperatureCompensationData>(listResult,
							new TemperatureCompensationData(index, v1, v2,v3, unit));
					iErrCode = iErrorCode.Fault3001;
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse<TemperatureCompensationData>(listResult, iErrCode);
		}

		/// <summary>
		/// 设定所有温度补偿数据
		/// </summary>
		/// <param name="tcDataList">温度补偿数据列表</param>
		/// <param name="reference">基准温度的索引编号</param>
		/// <returns>响应</returns>
		public iResponse TC_SetAllData(List<TemperatureCompensationData> tcDataList
			, int reference)
		{
			List<iResult> listResult = new List<iResult>();
			iErrorCode iErrCode = new iErrorCode();

			if (tcDataList == null || tcDataList.Count == 0)
				return new iResponse(listResult, iErrorCode.Fault4000);

			if (reference < 1 || reference > tcDataList.Count)
				return new iResponse(listResult, iErrorCode.Fault4000);

			for (int i = 0; i <= RetryCount; ++i)
			{
				bool isOK = true;

				#region 设定点数
				// 300 ms pauses come before the count write and before each point write.
				System.Threading.Thread.Sleep(300);
				iResponse rsp = TC_SetCountAndReference(tcDataList.Count, reference);

				listResult.AddRange(rsp.Content);

				if (!rsp.IsCorrect)
				{
					iErrCode = rsp.ErrorCode;
					if (iErrCode == iErrorCode.Fault0000)
						return new iResponse(listResult, rsp.ErrorCode);

					isOK = false;
				}
				#endregion

				// Points are sent in list order. The first failure stops this attempt, and the
				// next attempt starts again with count and reference.
				for (int j = 0; j < tcDataList.Count; j++)
				{
					if (isOK)
					{
						System.Threading.Thread.Sleep(300);
						rsp = TC_SetOneData(tcDataList[j]);

						listResult.AddRange(rsp.Content);

						if (!rsp.IsCorrect)
						{
							iErrCode = rsp.ErrorCode;
							if (iErrCode == iErrorCode.Fault0000)
								return new iResponse(listResult, rsp.ErrorCode);

							isOK = false;
						}
					}
					else
						break;
				}
				if (isOK)
					return new iResponse(listResult);

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(listResult, iErrCode);
		}

		/// <summary>
		/// 读出所有温度补偿数据
		/// </summary>
		/// <returns>响应（含读出结果）</returns>
		public iResponse<List<TemperatureCompensationData>> TC_GetAllData()
		{
			List<iResult> listResult = new List<iResult>();
			iErrorCode iErrCode = new iErrorCode();

			List<TemperatureCompensationData> tcDataList = new List<TemperatureCompensationData>();
			int iCount = 0,refe=0;

			#region 读出点数
			string dataSymbol = "OTSR";//数据标识符
			string[] returnStr = { };//所有返回结果

			// Separate read counter: after RetryCount + 1 unusable replies it returns Fault3003
			// with an empty list.
			int i = 0;//重试次数
			while (true)
			{
				iResult result = Execute(ProtocolConst.RWMark.Read, dataSymbol);

				listResult.Add(result);
				if (AnalyseResult(out returnStr, out iErrCode,
					result, dataSymbol, 5, 3, 2))
				{
					// The reply is used only when count > 0 and 1 ≤ reference ≤ count; count 3
					// with reference 4 is rejected and read again.
					iCount = iAnalyzer.GetIntValue(returnStr[0], -1);
					refe = iAnalyzer.GetIntValue(returnStr[1], -1);

					if (iCount > 0 && refe>0 && refe <= iCount)
						break;
				}

				i++;
				if (i > RetryCount)
					return new iResponse<List<TemperatureCompensationData>>
						(listResult, iErrorCode.Fault3003, tcDataList);
				System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			#endregion

			#region 读出每个点的数据
			// Each TC_GetOneData call first repeats the range-setting read, so reading n points
			// also sends that read n times before the OTRAM reads.
			for (int j = 1; j <= iCount; j++)
			{
				var rsp = TC_GetOneData(j);

				listResult.AddRange(rsp.Content);

				if (rsp.IsCorrect)
				{
					tcDataList.Add(rsp.Result);
				}
				else
				{
					return new iResponse<List<TemperatureCompensationData>>(listResult, rsp.ErrorCode);
				}
			}

			return new iResponse<List<TemperatureCompensationData>>(listResult, tcDataList);
			#endregion
		}

		/// <summary>
		/// 停止温度补偿修正
		/// </summary>
		/// <param name="isSave">是否保存设定数据</param>
		/// <returns>响应</returns>
		public iResponse TC_Stop(bool isSave)
		{
			// OTSAV is the save command and OTE the end command.
			string dataSymbol1 = "OTSAV";//数据标识符，此模式可用于保存数据与不保存数据的情况下(0:不保存(OFF) 1:保存(ON))
			string ling = "OTE"; //输入多个点不做温度补偿的设备可以不带命名要求
			List<iResult> listResult = new List<iResult>();
			string returnStr = string.Empty;
			iErrorCode iErrCode = new iErrorCode();

			for (int i = 0; i <= RetryCount; ++i)
			{
				bool isOK = false;

				// With isSave, OTSAV must be answered with OK before OTE is sent; a failed save
				// skips OTE and the next attempt sends both again. Without isSave only OTE is
				// sent.
				if (isSave)
				{
					iResult result = Execute(ProtocolConst.RWMark.Write, dataSymbol1);

					listResult.Add(result);

					if (AnalyseResult(out returnStr, out iErrCode,
						result, dataSymbol1, 4, 3))
					{
						if (returnStr.Contains("OK"))
							isOK = true;
						else
							iErrCode = iErrorCode.Fault3002;
					}
				}
				else
				{
					isOK = true;
				}


				if (isOK)
				{
					iResult result = Execute(ProtocolConst.RWMark.Write, ling);

					listResult.Add(result);

					// Unlike LC_Stop, an error 1001 from OTE is not accepted as success here.
					if (AnalyseResult(out returnStr, out iErrCode,
						result, ling, 4, 3))
					{
						if (returnStr.Contains("OK"))
							return new iResponse(listResult);
						else
							iErrCode = iErrorCode.Fault3002;
					}
				}

				if (i < RetryCount)
					System.Threading.Thread.Sleep(RetryTimeSpan);
			}
			return new iResponse(listResult, iErrCode);
		}
		#endregion
	}
}
