/*
 * Fetches register reports and fiscal export files by running an external command-line tool for
 * each shop, then hands the files it writes to report helpers. The temporary, daily and
 * register-info requests build one argument string from a shop's address, password and a folder
 * under the working directory's Berichte tree, and run it through LoadFiles. On a zero exit code
 * they pass the shop on to ReportHelper. An exit code from ERROR_NO_ANSWER up to but not including
 * ERROR_CANCEL clears the shared static IsConnected flag, and while it is false those three
 * requests skip every shop. GetReport instead routes a report number to the matching
 * ReportCalculator method for the current shop and time range.
 */
using CloudReporter.ReportBoxes;
using CloudReporter.ReportTools;
using CloudReporter.Tools;
using static CloudReporter.Cloud.ClientHttp;
using static CloudReporter.Cloud.Shops;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace CloudReporter.Cloud
{
    class ClientOnline
	{
		/// <summary>
		/// Input modes (main config line 14): onlineCloud reads the registers through the tool.
		/// </summary>
		public enum DataInputType { onlineCloud = 2, fiskalSignature = 3 }

		/// <summary>
		/// Shared by all instances and starts true. In this class it is only ever cleared, on exit
		/// codes 81 to 89. While it is false, the temporary, daily and register-info requests never
		/// start the tool, but the three fiscal file requests still do.
		/// </summary>
		public static bool IsConnected = true;	

		/// <summary>
		/// Each daily/monthly pair shares one case and passes ReportNo on unchanged, so the
		/// calculator tells the two apart. Shop, start and end time are read from Main at call
		/// time.
		/// </summary>
		public SalesResponce GetReport(int ReportNo)
		{
			switch(ReportNo){
				
				case BoxText.DailyFin:
				case BoxText.MonthlyFin:
				//get Finanial reports
				return new ReportCalculator().GetFinReport(Main.getCurShop(), Main.GetStartTime(), Main.GetEndTime(),ReportNo);
					
				case BoxText.DailyFunc:
				case BoxText.MonthlyFunc:
				   //get Freport reports
					return new ReportCalculator().GetFreeReport(Main.getCurShop(), Main.GetStartTime(), Main.GetEndTime(), ReportNo);
				

				case BoxText.DailyItem:
				case BoxText.MonthlyItem:
				//get Item reports
				return new ReportCalculator().GetItemReport(Main.getCurShop(), Main.GetStartTime(), Main.GetEndTime(), ReportNo);
				

				case BoxText.DailyDept:
				case BoxText.MonthlyDept:
				// get Department reports
				return new ReportCalculator().GetDeptReport(Main.getCurShop(), Main.GetStartTime(), Main.GetEndTime(), ReportNo);
				

				case BoxText.DailyGroup:
				case BoxText.MonthlyGroup:
				//get Group reports
				return new ReportCalculator().GetGroupReport(Main.getCurShop(), Main.GetStartTime(), Main.GetEndTime(), ReportNo);
				

				case BoxText.DailyClerk:
				case BoxText.MonthlyClerk:
				// get Clerk reports
				return new ReportCalculator().GetClerkReport(Main.getCurShop(), Main.GetStartTime(), Main.GetEndTime(), ReportNo);
				
				
				// An unknown report number yields an empty SalesResponce, not null.
				default:
					return new SalesResponce();

			}
		}
		// Request Temporary report
		public void GetTemporaryReport()
        {
			// With no shops loaded nothing is requested.
			if (Shops.ClientShops.Count > 0)
			{
				List<Shop> shopsList = new List<Shop>();

				// Shop number 0 in the current selection stands for all shops, so every loaded
				// shop is fetched; otherwise only the selected shop is.
				if (Main.getCurShop().ShopNo == 0)
				{
					shopsList.AddRange(Shops.ClientShops);

				}
				else
				{
					shopsList.Add(Main.getCurShop());
				}
				foreach (Shop curShop in shopsList)
				{
					// only one Ecr with no license
					if (!Main.hasLicense && curShop.ShopNo > 1)
                    {
						// Without a license, reaching any shop numbered above 1 ends the whole
						// run. Shops later in the list are skipped too, not just this one.
						return;
                    }

					// Shops whose API_Id is not a four-group dotted address, or that start with
					// 127, are skipped without any message.
					if (IsTextAValidIPAddress(curShop.API_Id)&& IsConnected)
					{
						string parameter = "-X:0998 ";
						string _asIP = "-IP:" + curShop.API_Id + " ";
						// Example: shop 2, register 5 gives <cwd>\Berichte\2\5\<today as
						// yyyyMMdd>\Temp\FILE0998.KRF, quoted so a folder with a space stays one
						// argument. The trailing space separates it from the next argument.
						string _dirrectory = "-d:\"" + Directory.GetCurrentDirectory() + "\\Berichte\\" + (curShop.ShopNo).ToString() + "\\" + (curShop.ECRNo).ToString()+"\\"+ DateTime.Now.ToString("yyyyMMdd") + "\\Temp\\FILE0998.KRF\" ";
						string _country = "-r:" + curShop.CountryCode + " ";
						int iErr = LoadFiles(parameter + _asIP + _dirrectory + _country+ curShop.Password);
						if (iErr == ErrorCodes.ERROR_NONE)
						{
							// Only a zero exit code hands the written file on for splitting. Other
							// codes outside 81–89 are only printed by LoadFiles, and the loop
							// moves on to the next shop.
							new ReportHelper().DevideTempReport(curShop);
						}
						else if (iErr >= ErrorCodes.ERROR_NO_ANSWER && iErr < ErrorCodes.ERROR_CANCEL)
						{
							// No answer or a failed connection stops all later shops, in this call
							// and in later ones, from reaching the tool.
							IsConnected = false;
						}
					}
				}
				
		}
        }
		// Request Daily report, of the given shop or else of the current selection
		public void GetDailyReport(DateTime date, Shop shop = null)
        {
			if (Shops.ClientShops.Count > 0)
			{
				List<Shop> shopsList = new List<Shop>();

				// An explicit shop wins over the current selection. GetOldDailyReport relies on
				// this to fetch one shop at a time.
				if (shop != null)
				{
					shopsList.Add(shop);
				}
				else if (Main.getCurShop().ShopNo == 0)
				{
					shopsList.AddRange(Shops.ClientShops);

				}
				else
				{
					shopsList.Add(Main.getCurShop());
				}
				foreach (Shop curShop in shopsList)
				{
					// only one Ecr with no license
					if (!Main.hasLicense && curShop.ShopNo > 1)
					{
						return;
					}
				
					if (IsTextAValidIPAddress(curShop.API_Id) && IsConnected)
					{
						string parameter = "-Z:0025 ";
						string _asIP = "-IP:" + curShop.API_Id + " ";
						// The same day is written day-first (ddMMyyyy) for the tool but as
						// yyyyMMdd in the folder name, so the two strings differ in order.
						string _asDate = "-D:" + date.ToString("ddMMyyyy") + " ";
						// Quoted as one argument; the closing backslash is doubled so that it does
						// not escape the quote.
						string _dirrectory = "-d:\"" + Directory.GetCurrentDirectory() + "\\Berichte\\" + (curShop.ShopNo).ToString() + "\\" + (curShop.ECRNo).ToString() + "\\" + date.ToString("yyyyMMdd") + "\\Temp\\\\\" ";
						// Unlike the temporary request, no country argument is sent; the password
						// still comes last.
						int iErr = LoadFiles(parameter + _asIP + _dirrectory + _asDate+ curShop.Password);
						if (iErr == ErrorCodes.ERROR_NONE)
						{
							// The daily report is built from what the tool wrote into this date's
							// Temp folder.
							new ReportHelper().CreateDailyReport(curShop, date);
						}else if (iErr >= ErrorCodes.ERROR_NO_ANSWER && iErr < ErrorCodes.ERROR_CANCEL)
                        {
							IsConnected = false;
						}
					}
				}
			}
		}
		// Request Old Daily report
		public void GetOldDailyReport(DateTime date)
		{
			if (Shops.ClientShops.Count > 0)
			{
				// Walks all loaded shops, regardless of the current selection or shop number 0.
				foreach (Shop curShop in Shops.ClientShops)
				{
					// An existing date folder marks the day as already fetched for this shop, so
					// only a shop without it is fetched.
					if (!Directory.Exists(Directory.GetCurrentDirectory() + "\\Berichte\\" + (curShop.ShopNo).ToString() + "\\" + (curShop.ECRNo).ToString() + "\\" + date.ToString("yyyyMMdd") + "\\"))
					{ GetDailyReport(date, curShop);
						// Runs after every attempt, whatever its outcome, so only the Temp
						// subfolder is cleared and anything else in the date folder stays.
						FileHandler.deleteDirectory(Directory.GetCurrentDirectory() + "\\Berichte\\" + (curShop.ShopNo).ToString() + "\\" + (curShop.ECRNo).ToString() + "\\" + date.ToString("yyyyMMdd") + "\\Temp\\");
					
					}
				}
			}
		}
		// Runs the ECR communication tool and returns its exit code
		private int LoadFiles(String command)
        {
			using Process proc = new Process();
			// On systems whose separator is '/', every backslash in the command becomes '/', so
			// the Windows-style paths the callers build still resolve.
			ProcessStartInfo procStartInfo = new ProcessStartInfo("ZalteRex.exe", Path.DirectorySeparatorChar == '/' ? command.Replace('\\', '/') : command);
			Console.WriteLine(command);
			procStartInfo.UseShellExecute = false;
			procStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			procStartInfo.CreateNoWindow = true;
			procStartInfo.RedirectStandardError = true;
			proc.StartInfo = procStartInfo;
			proc.Start();
			// Only the first line of standard error is read and echoed, before waiting for the
			// process to exit.
			Console.WriteLine(proc.StandardError.ReadLine());
			proc.WaitForExit();
			// Called only for its console message; the text is discarded and the raw exit code is
			// returned.
			GetResultString(proc.ExitCode);
			return proc.ExitCode;
		}
		// handler for error return
		public static string GetResultString(int ErrorCode)
		{
			string result;
			// Codes 82 and 83 share one message. Any code not listed gives a generic text; for
			// example, 13 gives "Unknown ErrorCode = 13" and -1 gives "Unknown ErrorCode = -1".
			switch (ErrorCode)
			{
				case ErrorCodes.ERROR_NONE:
					result = "Result ==> OK";
					break;
				case ErrorCodes.ERROR_WRONG_PARAMETER:
					result = "Wrong Parameter";
					break;
				case ErrorCodes.ERROR_WRONG_PASSWORD:
					result = "Wrong Password";
					break;
				case ErrorCodes.ERROR_ECR_BUSY:
					result = "ECR Busy - Try later again";
					break;
				case ErrorCodes.ERROR_NO_Z_POSSIBLE:
					result = "Z-Operation not possible";
					break;
				case ErrorCodes.ERROR_WRONG_REPORT:
					result = "Wrong Report";
					break;
				case ErrorCodes.ERROR_NO_REPORTFILE:
					result = "Wrong Reportfile";
					break;
				case ErrorCodes.ERROR_NO_FILE:
					result = "Unknown File";
					break;
				case ErrorCodes.ERROR_NO_DIRECTORY:
					result = "Unknown Directory";
					break;
				case ErrorCodes.ERROR_WRITE_FILE:
					result = "Can't write File";
					break;
				case ErrorCodes.ERROR_NO_DATA:
					result = "No Data";
					break;
				case ErrorCodes.ERROR_NO_ANSWER:
					result = "No Answer";
					break;
				case ErrorCodes.ERROR_ArgumentNullException:
					result = "Can't connect to specific IP";
					break;
				case ErrorCodes.ERROR_SocketException:
					result = "Can't connect to specific IP";
					break;
				case ErrorCodes.ERROR_CANCEL:
					result = "Break by User";
					break;
				default:
					result = "Unknown ErrorCode = " + ErrorCode.ToString();
					break;
			}
			Console.WriteLine(result);
			return result;
		}

		/// <summary>
		/// Exit codes of the tool as this class reads them: 0 is success, and 81 up to 89 count as
		/// a lost connection.
		/// </summary>
		public static class ErrorCodes
		{
			public const int ERROR_NONE = 0;

			public const int ERROR_WRONG_PARAMETER = 10;

			public const int ERROR_WRONG_PASSWORD = 11;

			public const int ERROR_ECR_BUSY = 12;

			public const int ERROR_NO_Z_POSSIBLE = 20;

			public const int ERROR_WRONG_REPORT = 21;

			public const int ERROR_NO_REPORTFILE = 25;

			public const int ERROR_NO_FILE = 26;

			public const int ERROR_NO_DIRECTORY = 27;

			public const int ERROR_WRITE_FILE = 60;

			public const int ERROR_NO_DATA = 80;

			public const int ERROR_NO_ANSWER = 81;

			public const int ERROR_ArgumentNullException = 82;

			public const int ERROR_SocketException = 83;

			public const int ERROR_CANCEL = 90;
		}


		//Valid IP adresses
		public static bool IsTextAValidIPAddress(string text)
        {
			bool valid = true;
			string[] allGroups = text.Split('.');


			valid &= (allGroups.Length == 4);


			if (valid)
			{
				for (int i = 0; i < 4; i++)
				{
					byte tobeParsed;
					valid &= (byte.TryParse(allGroups[i], out tobeParsed));
				}
			}


			// The first group is parsed again whatever happened above. A non-numeric group parses
			// as 0, which leaves the earlier result unchanged.
			byte firstGroup;
			byte.TryParse(allGroups[0], out firstGroup);
			//exclude localhost
			if (firstGroup == 127)
			{
				valid = false;
			}

			return valid;
		}

		/// <summary>
		/// Uses only the first loaded shop, and neither IsConnected nor the address check gates the
		/// call. Returns -1 when no shops are loaded, otherwise the tool's exit code. Output goes
		/// to FiskalDaten\&lt;shop&gt;\&lt;yyyyMMdd&gt;.
		/// </summary>
		public int GetDsFinVKFile(DateTime date)
		{
			int iErr = -1;
			if(Shops.ClientShops.Count>0)
            {
				Shop curShop = Shops.ClientShops[0];
				string outFile = Directory.GetCurrentDirectory() + "\\FiskalDaten\\" + (curShop.ShopNo).ToString() + "\\" + date.ToString("yyyyMMdd");
				string parameter ="-Z:0027 ";
				string _asIP = "-IP:" + curShop.API_Id + " ";
				string _asDate = "-D:" + date.ToString("ddMMyyyy") + " ";
				string _dirrectory = "-d:\"" + outFile + "\\\\\" ";
				iErr = LoadFiles(parameter + _asIP + _dirrectory + _asDate + curShop.Password);
			}

			return iErr;
		}

		/// <summary>
		/// Same flow as GetDsFinVKFile; only the command code differs.
		/// </summary>
		public int GetTarFile(DateTime date)
        {
			int iErr = -1;
			if (Shops.ClientShops.Count > 0)
			{
				Shop curShop = Shops.ClientShops[0];
				string outFile = Directory.GetCurrentDirectory() + "\\FiskalDaten\\" + (curShop.ShopNo).ToString() + "\\" + date.ToString("yyyyMMdd");
				string parameter = "-Z:0026 ";
				string _asIP = "-IP:" + curShop.API_Id + " ";
				string _asDate = "-D:" + date.ToString("ddMMyyyy") + " ";
				string _dirrectory = "-d:\"" + outFile + "\\\\\" ";
				iErr = LoadFiles(parameter + _asIP + _dirrectory + _asDate + curShop.Password);
			}

			return iErr;
		}

		/// <summary>
		/// Same flow as GetDsFinVKFile; only the command code differs.
		/// </summary>
		public int GetFinFile(DateTime date)
        {
			int iErr = -1;
			if (Shops.ClientShops.Count > 0)
			{
				Shop curShop = Shops.ClientShops[0];
				string outFile = Directory.GetCurrentDirectory() + "\\FiskalDaten\\" + (curShop.ShopNo).ToString() + "\\" + date.ToString("yyyyMMdd");
				string parameter = "-Z:0028 ";
				string _asIP = "-IP:" + curShop.API_Id + " ";
				string _asDate = "-D:" + date.ToString("ddMMyyyy") + " ";
				string _dirrectory = "-d:\"" + outFile + "\\\\\" ";
				iErr = LoadFiles(parameter + _asIP + _dirrectory + _asDate + curShop.Password);
			}

			return iErr;
		}
		/// <summary>
		/// Returns 15 entries whose order matches the indexes the metadata builders in DatevUpload
		/// read from Datev.cfg: 0–7 describe the register and address, 8 is the country, and 11–14
		/// describe the signature unit.
		/// </summary>
		public List<string> GetDatevECRInfo()
        {
			// Placeholders fill every index first, so the list always has 15 entries even when
			// nothing is read. Only indexes 0–7 and 11 can be overwritten from the register.
			List<string> info = new List<string>();
			info.Add("serial_number");
			info.Add("manufacturer");
			info.Add("model_type");
			info.Add("name");
			info.Add("description");
			info.Add("street");
			info.Add("postal_code");
			info.Add("city");
			info.Add("DE");
			info.Add("   ");
			info.Add("   ");
			info.Add("   ");
			info.Add("BSI-K-TR-0362");
			info.Add("swissbit");
			info.Add("Swissbit TSE");
			if (Shops.ClientShops.Count > 0)
			{
				Shop curShop = Shops.ClientShops[0];
				DateTime dateTime = DateTime.Now;

				// Without a valid address or connection the placeholder list is returned
				// unchanged.
				if (IsTextAValidIPAddress(curShop.API_Id) && IsConnected)
				{
					string outFile = Directory.GetCurrentDirectory() + "\\Berichte\\" + (curShop.ShopNo).ToString() + "\\" + (curShop.ECRNo).ToString() + "\\" + dateTime.ToString("yyyyMMdd") + "\\Temp\\";
					string parameter = "-R:0031 ";
					string _asIP = "-IP:" + curShop.API_Id + " ";
					string _asFile = "-d:\"" + outFile + "FILE0031.KBF\" ";
					if (LoadFiles(parameter + _asIP + _asFile + curShop.Password) == ErrorCodes.ERROR_NONE)
					{
						try
						{
							// If the Temp folder does not exist, the placeholders are returned at
							// once and the daily report below is not built.
							if (Directory.Exists(outFile))
							{
								string[] files = Directory.GetFiles(outFile);
								foreach (string file in files)
								{
									if (file.Contains("FILE0031.KBF"))
									{

										string[] lines = File.ReadAllLines(file);
										foreach (string line in lines)
										{
											// A line starting "-<#I" is split on ';', and each
											// field is split on spaces. Field 0's second word
											// becomes model_type, field 2's second word (with ':'
											// removed) the serial, field 5's first word index 11,
											// field 6's first word the manufacturer, and field 7's
											// first word both name and description.
											if (line.StartsWith("-<#I"))
											{
												string[] Info = line.Split(';');
												for (int j = 0; j < Info.Length; j++)
												{
													string[] parameterList = Info[j].Split(' ');
													switch (j)
													{

														case 0:
															info[2] = parameterList[1].Replace(";", string.Empty).Trim();
															break;
														case 2:
															info[0] = parameterList[1].Replace(":", string.Empty).Replace(";", string.Empty).Trim();
															break;
														case 5:
															info[11] = parameterList[0].Replace(">", string.Empty).Trim();
															break;
														case 6:
															info[1] = parameterList[0].Replace(";", string.Empty).Trim();
															break;
														case 7:
															info[3] = parameterList[0].Replace(">", string.Empty).Trim();
															info[4] = parameterList[0].Replace(">", string.Empty).Trim();
															break;
													}
												}
											}
											// Lines after "-<#end" are never read.
											if (line.StartsWith("-<#end"))
											{
												break;
											}
											// In a "-u" line, field 2 is the street. Field 3
											// splits on a space into postal code and, if present,
											// city. The last field is never examined.
											if (line.StartsWith("-u"))
											{
												string[] Info = line.Split(';');
												for (int j = 0; j < Info.Length - 1; j++)
												{
													switch (j)
													{
														case 2:
															info[5] = Info[j].Replace(";", string.Empty).Trim();
															break;
														case 3:
															string[] parameterList = Info[j].Split(' ');
															info[6] = parameterList[0].Trim();
															if (parameterList.Length > 1)
															{
																info[7] = parameterList[1].Replace(";", string.Empty).Trim();
															}
															break;
													}
													if (j > 4)
													{

														break;
													}
												}
											}

										}
										// The file is deleted once read, and only the first
										// matching file is processed.
										File.Delete(file);
										break;
									}
								}
							}
							else
							{
								return info;
							}
						}
						catch (Exception ex)
						{
							ex.GetBaseException();
						}
						// Runs after any successful tool call, even if reading threw. It builds
						// today's daily report from what remains in the Temp folder.
						new ReportHelper().CreateDailyReport(curShop, dateTime);
					}
				}
			}
			return info;
		}
	}
}
