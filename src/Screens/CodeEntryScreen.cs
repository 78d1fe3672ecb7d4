/*
 * Lets the user redeem an unlock code for a content pack by entering a first name, a last name and
 * the code, then checks the code against those names. If the code passes, it is stored for the
 * session to pick up. ApplyData must run first: it fixes which pack is being redeemed and binds
 * the three text boxes to the string holders that Submit later trims and reads. Submit decrypts
 * the code into a 14-character payload and checks it field by field. On success it saves the
 * normalized code into the first free slot of a secure store section and reloads the decks. Each
 * failed check sets a numbered error code, and that one code is shown at the end.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using App;
using App.Friends;
using Core;
using Engine;
using Hud;

namespace Screens
{

	public class CodeEntryScreen : DlcCodeScreen
	{
		const string CodeCipher = "<dlc-code-key>";
		const string CodeSalt = "<dlc-store-key>";
		/// <summary>
		/// Input length limits handed to BindText; the last-name limit follows the first-name
		/// limit, and MaxCodeLength also caps text pasted in GenerateCode.
		/// </summary>
		const int MaxFNameLength = 80;
		const int MaxLNameLength = MaxFNameLength;
		const int MaxCodeLength = 64;
		/// <summary>
		/// Secure store section that receives redeemed codes, shared by every slot key from DataA
		/// to DataZ.
		/// </summary>
		const string PackStoreSection = "SolCardDecks1Path";

		private GameSession2 m_Session;
		/// <summary>
		/// Pack being redeemed; -1 means no pack has been set, which ApplyData treats as an error
		/// when no pack arrives.
		/// </summary>
		private sbyte m_Pack = -1;
		private StringHolder m_FName;
		private StringHolder m_LName;
		private StringHolder m_Code;

		public CodeEntryScreen(GameSession2 session, ScreenHost oHtmlEng) : base(oHtmlEng)
		{
			m_Session = session;
			m_FName = new StringHolder(null);
			m_LName = new StringHolder(null);
			m_Code = new StringHolder(null);
			m_Pack = -1;
		}

		/// <summary>
		/// Accepts only a boxed sbyte as the pack. Any other argument keeps the pack from an
		/// earlier call, but a first call without one reports an internal error and leaves the
		/// screen.
		/// </summary>
		override public void ApplyData(object param1)
		{
			if ( param1 == null || param1.GetType() != typeof(sbyte) )
			{
				if ( m_Pack < 0 )
				{
					Log2.ReportInternalError(null);
					Screen.GoBack();
					return;
				}
			}
			else
			{
				m_Pack = (sbyte)param1;
			}

			string sPackName;
			// Only pack 0 has a title and code format here; any other value logs and goes back
			// before any box is bound.
			if ( 0 == m_Pack )
			{
				sPackName = LanguageManager.FetchTextOrDefault("DLC_CardDecksPackName", "Card Decks Pack", false)?.GetKey();
			}
			else
			{
				Log2.Error("Unsupported pack: " + m_Pack);
				Screen.GoBack();
				return;
			}

			MainWindow.SetTitle( sPackName + " - " + LanguageManager.FetchTextOrDefault("Upgrades_EnterCode", "Enter Code", false)?.ToString() );

			FirstNameBox.BindText(m_FName, MaxFNameLength );
			LastNameBox.BindText(m_LName, MaxLNameLength );
			CodeBox.BindText(m_Code, MaxCodeLength );
		}

		override public void Update()
		{

		}

		/// <summary>
		/// Returns false for controls it does not handle, so the caller can route the event
		/// elsewhere.
		/// </summary>
		override public bool Dispatch(Control a_oSrc, Control.ControlEvent a_eEvent)
		{
			if ( MainWindow != null && MainWindow.IsHideButton(a_oSrc) )
			{
				this.ResetAndClose();
			}
			else if ( a_oSrc == RedeemButton )
			{
				this.Submit();
			}
			else if ( a_oSrc == PasteButton )
			{
				this.GenerateCode();
			}
			else
			{
				return(false);
			}

			return(true);
		}

		public void Submit()
		{
			int iErrCode = 0;
			// Trimmed values are written back into the holders, so the emptiness checks below also
			// reject input made only of spaces.
			m_FName.SetValue(m_FName.GetValue().Trim());
			m_LName.SetValue(m_LName.GetValue().Trim());
			m_Code.SetValue(m_Code.GetValue().Trim());

			if ( StringExtensions.IsNullOrEmpty(m_FName.GetValue()) )
			{
				Screen.ShowMessage("Please enter your first name.");

				return;
			}

			if ( StringExtensions.IsNullOrEmpty(m_LName.GetValue()) )
			{
				Screen.ShowMessage("Please enter your last name.");

				return;
			}

			if ( StringExtensions.IsNullOrEmpty(m_Code.GetValue()) )
			{
				Screen.ShowMessage("Please enter your code.");

				return;
			}

			// A null result means the code could not be decrypted, reported as error 1 just like a
			// payload of the wrong length.
			byte[] aCodeData = PayloadCodec.DecryptBase32ToBytes( CodeCipher, m_Code.GetValue() );

			if ( aCodeData == null )
			{
				iErrCode = 1;
			}
			else
			{
				string sCodeData = ObjectCopier.FromUtf8Bytes(aCodeData, false);

				// The payload must be exactly 14 characters: a marker, a pack letter, two
				// first-name characters, two last-name characters and an eight-digit date.
				if ( sCodeData == null || sCodeData.Length != (4+10) )
				{
					Log2.Error("DDL=" + sCodeData?.Length);

					iErrCode = 1;
				}
				else
				{
					bool bGenK1 = false;
					// Position 0 must be 'S'; anything else is error 3.
					if ( sCodeData[0] == 'S' )
					{
						bGenK1 = true;
					}

					if ( !bGenK1 )
					{
						Log2.Error("BG: " + sCodeData[0] + ".");
						iErrCode = 3;
					}
					else
					{
						int iPack = -1;
						// Position 1 maps to a pack index, with only 'C' mapping to pack 0, and
						// that pack must be the one this screen was opened for; otherwise error 3.
						if ( sCodeData[1] == 'C' )
						{
							iPack = 0;
						}
						if ( iPack < 0 )
						{
							Log2.Error("BB: " + sCodeData[1] + ".");
							iErrCode = 3;
						}
						else if ( iPack != m_Pack )
						{
							Log2.Error("NP: " + sCodeData[1] + ".");
							iErrCode = 3;
						}
						else
						{
							string sfname = m_FName.GetValue();
							// Names are compared by their first two characters, and a
							// one-character name is padded with '?': "Anna" gives "An" and "A"
							// gives "A?". The earlier emptiness check keeps sfname[0] in range.
							if (2 <= sfname.Length) sfname = sfname.Substring(0, 2);
							else sfname = sfname[0].ToString() + "?";
							if ( !StringExtensions.EqualsNullSafe(sCodeData.Substring(2,2), sfname) )
							{
								Log2.Error("FN: " + sCodeData[2] + " " + sCodeData[3] + "(" + sfname + ").");
								iErrCode = 4;
							}
							else
							{
								string slname = m_LName.GetValue();
								if (2 <= slname.Length) slname = slname.Substring(0, 2);
								else slname = slname[0].ToString() + "?";
								if ( !StringExtensions.EqualsNullSafe(sCodeData.Substring(4,2), slname) )
								{
									Log2.Error("LN: " + sCodeData[4] + " " + sCodeData[5] + "(" + slname + ").");
									iErrCode = 5;
								}
								else
								{

									bool bBirthSuccess = false;
									// Characters 6 to 13 hold the date as YYYYMMDD; for example
									// "20210315" is read as year 2021, month 3, day 15.
									string sBirth = sCodeData.Substring(6);

									if ( sBirth.Length != 8 )
									{
										Log2.Error("BD: " + sBirth.Length + ".");
										iErrCode = 6;
									}
									else
									{
										bool bDigitsOk = true;

										// The scan stops at the first non-digit and sets error 7.
										for ( int iChr = 0; iChr < 8; iChr++ )
										{
											if ( sBirth[iChr] < '0' || sBirth[iChr] > '9' )
											{
												Log2.Error("BD: " + iChr + ":" + sBirth[iChr] + ".");
												iErrCode = 7;
												bDigitsOk = false;
												break;
											}
										}

										if ( bDigitsOk )
										{
											Match oMatch = new Regex("^(\\d\\d\\d\\d)(\\d\\d)(\\d\\d)$").Match(sBirth);

											if ( !oMatch.Success )
											{
												Log2.Error("ID: " + sBirth + ".");
												iErrCode = 7;
											}
											else
											{
												int iYear;
												int iMonth;
												int iDay;

												// These range checks are coarse (year from 2000,
												// month 1 to 12, day 1 to 31); the full date check
												// is left to CalendarDate.IsValid below, whose
												// failure gives error 8.
												if
												(
													!int.TryParse( oMatch.Groups[1].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out iYear )
													||
													!int.TryParse( oMatch.Groups[2].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out iMonth )
													||
													!int.TryParse( oMatch.Groups[3].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out iDay )
													||
													iYear < 2000
													||
													iMonth < 1 || iMonth > 12
													||
													iDay < 1 || iDay > 31
												)
												{
													Log2.Error("PD: " + sBirth + ".");
													iErrCode = 7;
												}
												else
												{
													CalendarDate oBirthDate = new CalendarDate(iYear, (sbyte)iMonth, (sbyte)iDay);

													if ( !oBirthDate.IsValid(2000, false) )
													{
														iErrCode = 8;
													}
													else
													{
														oBirthDate.ToTotalDays();
														CalendarDate.Today().ToTotalDays();
														bBirthSuccess = true;
													}
												}

											}
										}

									}

									if ( bBirthSuccess )
									{
										// What gets stored is the normalized form of the raw code,
										// not the decrypted payload; an empty result is error 9.
										string sCode = PayloadCodec.NormalizeBase32(m_Code.GetValue());

										if ( StringExtensions.IsNullOrEmpty(sCode) )
										{
											iErrCode = 9;
										}
										else if ( 0 != m_Pack )
										{
											iErrCode = 10;
										}
										else
										{
											string sKey;
											string sLoc = PackStoreSection;

											int iDataKey = -1;

											// Scans slot keys DataA through DataZ for the first
											// one with nothing stored; setting iChar to 26 ends
											// the loop at that slot.
											for ( int iChar = 0; iChar < 26; iChar++ )
											{
												sKey = "Data" + ((char)(65 + iChar));

												if ( SecureStore.Load( CodeSalt, sLoc, sKey, false, false ) == null )
												{
													iDataKey = iChar;
													iChar = 26;
												}
											}

											// When all 26 slots are taken, one is chosen at random
											// and overwritten.
											if ( iDataKey < 0 )
											{
												iDataKey = ObjectCopier.RandomInt( 26 );
											}

											sKey = "Data" + ((char)(65 + iDataKey));
											byte[] aData = ObjectCopier.ToUtf8Bytes(sCode, false);

											SecureStore.Save( CodeSalt, sLoc, sKey, aData, false );

											if ( 0 == m_Pack )
											{
												// Decks are reloaded before leaving so the new pack
												// is available right away; the success message is
												// skipped if a popup is still open after going back.
												m_Session.ReloadDecks();

												Screen.GoBack();

												if ( Screen.IsPopupOn() == false )
												{
													Screen.ShowMessage(LanguageManager.FetchText("Upgrades_YourPurchasedItemIsNowAvailable"));
												}
											}
											else
											{
												iErrCode = 11;
											}

										}
									}

								}

							}

						}

					}

				}

			}

			// Codes 10 and above get the internal-error text and codes 1 to 9 say the entered data
			// is not ok; zero shows nothing.
			if ( iErrCode >= 10 )
			{
				Screen.ShowError( "Error E" + iErrCode, "An internal error occurred." );

				return;
			}

			if ( iErrCode > 0 )
			{
				Screen.ShowError( "Error E" + iErrCode, "The data entered is not ok." );
			}

		}

		/// <summary>
		/// Fills the code holder from the clipboard, capped at MaxCodeLength, and copies the same
		/// value into CodeBox so the box shows the pasted text.
		/// </summary>
		public void GenerateCode()
		{
			if ( m_Code == null )
			{
				Log2.ReportInternalError(null);

				return;
			}

			m_Code.SetValue(Clipboard.PasteText(MaxCodeLength));

			CodeBox.SetText( m_Code.GetValue(), false );
		}

		override public void HandleEvent(ScreenView a_eAction)
		{
			return;
		}

		/// <summary>
		/// Clears all three holders before leaving, so the next opening starts with empty boxes.
		/// </summary>
		public void ResetAndClose()
		{
			this.ClearFields();
			Screen.GoBack();
		}

		public void ClearFields()
		{
			m_FName.SetValue(null);
			m_LName.SetValue(null);
			m_Code.SetValue(null);
		}

	} // class

} // namespace
