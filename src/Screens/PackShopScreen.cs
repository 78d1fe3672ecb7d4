/*
 * Shows the card deck pack's description with a browsable set of preview images, plus buttons to
 * buy the pack or enter an unlock code. Pack data is rebuilt by LoadPackData on every ApplyData
 * and GetController call, and only one pack exists. All preview images go through one texture:
 * ScrollImage moves the image index, StopVideo releases the texture, and GetController then loads
 * the image for the new index, because it loads only when no texture is held. Purchase and
 * ShowInfo both check first whether the session already owns the pack.
 */
using App;
using App.Friends;
using CardsCore;
using Core;
using Engine;
using Hud;

namespace Screens
{
	public class PackShopScreen : DlcScreen
	{
		public const int DefaultPack = 0;
		const int PackCount = 1;
		/// <summary>
		/// Matches the fixed 11-slot imagePaths array in PackData, of which this pack uses 8.
		/// </summary>
		const int MaxItemsInPack = 11;

		const int MaxRemainingSize = 1024;

		private GameSession2 m_Session;
		private PackData[] m_Packs;
		/// <summary>
		/// Index into m_Packs of the pack being shown.
		/// </summary>
		private sbyte m_CurPack;
		/// <summary>
		/// Texture for the current preview image; while it is null or empty, GetController loads
		/// the image for the current index.
		/// </summary>
		private ManagedTexture m_CardProviderBack;

		public PackShopScreen(GameSession2 oSession, ScreenHost oHtmlEng ) : base(oHtmlEng)
		{
			m_Session = oSession;
			m_CurPack = 0;
			m_CardProviderBack = null;

			m_Packs = new PackData[PackCount];
			for (sbyte iPack = 0; iPack < PackCount; iPack++)
			{
				m_Packs[iPack] = new PackData();
			}
		}

		/// <summary>
		/// Always fills entry 0. The first loop resets each path to the deck folder before names
		/// and the extension are appended, so repeated calls do not pile up suffixes; slot 2, for
		/// example, ends as DlcDeckPath + "/Desktop_Celtic.jpg".
		/// </summary>
		public bool LoadPackData()
		{
			if ( 0 > m_CurPack || PackCount < m_CurPack )
			{
				Log2.Error("Bad curPack number: " + m_CurPack);
				m_CurPack = 0;
			}

			PackData oPackInfo = m_Packs[0];

			oPackInfo.title = LanguageManager.FetchText("DLC_CardDecksPackName")?.GetKey();

			// The count written into the description is the literal 8, the same value as
			// imageCount below.
			oPackInfo.description = LanguageManager.FormatToken( "DLC_CardDecksPackDetails1", 8.ToString() );
			oPackInfo.description += "\n\n" + LanguageManager.FetchText("DLC_CardDecksPackDetails2_Desktop")?.GetKey();

			oPackInfo.imageCount = 8;

			for ( int iItem = 0; iItem < oPackInfo.imageCount; iItem++ )
			{
				oPackInfo.imagePaths[iItem] = Cards.DlcDeckPath + "/";
			}

			oPackInfo.imagePaths[0] += "Desktop_Belgian2";
			oPackInfo.imagePaths[1] += "Desktop_Cats2";
			oPackInfo.imagePaths[2] += "Desktop_Celtic";
			oPackInfo.imagePaths[3] += "Desktop_Circus";
			oPackInfo.imagePaths[4] += "Desktop_Dondorf2";
			oPackInfo.imagePaths[5] += "Desktop_FrenchWine";
			oPackInfo.imagePaths[6] += "Desktop_German";
			oPackInfo.imagePaths[7] += "Desktop_Lithuanian";

			for ( int iItem = 0; iItem < oPackInfo.imageCount; iItem++ )
			{
				oPackInfo.imagePaths[iItem] += ".jpg";
			}

			oPackInfo.isLoaded = true;

			return(true);
		}

		/// <summary>
		/// Returns false only when the image file fails to load. Passing true skips the
		/// ScrollImage(0) call at the end, which ScrollImage relies on so it does not call back
		/// into itself.
		/// </summary>
		public bool GetController(bool a_bLight = false)
		{
			LoadPackData();

			PackData oPackInfo = m_Packs[m_CurPack];

			// An index outside 0 to imageCount-1 is reset to the first image.
			if ( oPackInfo.imageIndex < 0 || oPackInfo.imageIndex >= oPackInfo.imageCount )
			{
				oPackInfo.imageIndex = 0;
			}

			if ( oPackInfo.imageCount > 0 )
			{
				if ( m_CardProviderBack == null )
				{
					m_CardProviderBack = new ManagedTexture(Context, null, false);
				}

				if ( m_CardProviderBack.HasTexture() == false )
				{
					if ( !m_CardProviderBack.LoadImage(oPackInfo.imagePaths[oPackInfo.imageIndex], false, ManagedTexture.TextureAlphaMode.Auto) )
					{
						return(false);
					}
				}
			}
			else if ( m_CardProviderBack != null )
			{
				m_CardProviderBack.ReleaseTexture();
				m_CardProviderBack = null;
			}

			if ( !a_bLight && Screen.IsOpen() && Screen.GetScreen() == MainMenuScreen2.DlcOffersScreen )
			{
				this.ScrollImage(0);
			}

			return(true);
		}

		public void StopVideo()
		{
			if ( PictureView != null )
			{
				PictureView.ClearImage();
			}

			if ( m_CardProviderBack != null )
			{
				m_CardProviderBack.ReleaseTexture();
			}

			// Set to null so the next GetController creates a fresh texture and loads the current
			// image.
			m_CardProviderBack = null;
		}

		override public void ApplyData(object a_oParam1)
		{
			this.LoadPackData();

			if ( a_oParam1 != null )
			{
				// Either unlock kind selects pack 0; a parameter of another type leaves the
				// current pack unchanged.
				UnlockGate.UnlockKind? oUnlockItem = a_oParam1 as UnlockGate.UnlockKind?;
				if ( oUnlockItem.HasValue )
				{
					Log2.DebugMessage("Unlock Item: " + oUnlockItem);
					if ( oUnlockItem == UnlockGate.UnlockKind.Unlock )
					{
						m_CurPack = 0;
					}
					else
					{
						Log2.Error( "Unsupported item: " + oUnlockItem );
						m_CurPack = 0;
					}
				}

			}

			if ( 0 > m_CurPack || m_CurPack >= m_Packs.Length )
			{
				Log2.Error("Bad cur pack: " + m_CurPack);
				m_CurPack = 0;
			}

			PrevDlcButton.SetVisible( m_Packs.Length > 1 );
			NextDlcButton.SetVisible( m_Packs.Length > 1 );

			PrevDlcButton.SetEnabled( (m_CurPack > 0) );
			NextDlcButton.SetEnabled( (m_CurPack < (m_Packs.Length - 1)) );

			if ( PictureView != null )
			{
				PictureView.ApplyPictureLayout();
			}

			this.ScrollImage(0);

			this.SetDesc();

			// The code entry button is hidden on platforms without touch support.
			if ( EnterCodeButton != null && !PlatformDetector.SupportsTouch() )
			{
				EnterCodeButton.Hide();
			}

			// If the extra window button is hovered when data is applied, it is removed and the
			// buttons are laid out again.
			if ( MainWindow != null && MainWindow.GetExtraButton() != null && MainWindow.GetExtraButton().IsHovered() )
			{
				MainWindow.Options.HasExtraButton = false;
				MainWindow.LayoutButtons( true, true, false );
			}

		}

		private void SetDesc()
		{
			if ( DetailsPanel != null && m_CurPack >= 0 && m_CurPack < PackCount )
			{
				PackData oPackInfo = m_Packs[m_CurPack];
				DetailsPanel.SetText( oPackInfo.description );
			}
		}

		override public void Update()
		{
			return;
		}

		override public void HandleEvent(ScreenView a_eAction)
		{
			return;
		}

		override public bool Dispatch(Control a_oSrc, Control.ControlEvent a_eEvent)
		{
			if ( MainWindow != null && MainWindow.IsHideButton(a_oSrc) )
			{
				this.Close();
			}
			else if ( a_oSrc == PrevPicButton )
			{
				this.ScrollImage(-1);
			}
			else if ( a_oSrc == NextPicButton )
			{
				this.ScrollImage(1);
			}
			else if ( a_oSrc == PrevDlcButton )
			{
				this.ChangePack(-1);
			}
			else if ( a_oSrc == NextDlcButton )
			{
				this.ChangePack(1);
			}
			else if ( a_oSrc == PurchaseButton )
			{
				this.Purchase(MessageWindowManager.PopupResult.Closed);
			}
			else if ( a_oSrc == EnterCodeButton )
			{
				this.ShowInfo();
			}
			else
			{
				return(false);
			}

			return(true);
		}

		public void ScrollImage(sbyte a_iStep)
		{
			if ( PictureView != null )
			{
				PictureView.ClearImage();
			}

			PackData oPackInfo = m_Packs[m_CurPack];

			// Wraps around: with 8 images, index 0 with step -1 becomes 7 and index 7 with step +1
			// becomes 0, while the previous and next buttons are disabled at the first and last
			// image.
			oPackInfo.imageIndex += a_iStep;

			if ( oPackInfo.imageIndex < 0 )
			{
				oPackInfo.imageIndex = (sbyte)(oPackInfo.imageCount-1);
			}

			if ( oPackInfo.imageIndex >= oPackInfo.imageCount ) oPackInfo.imageIndex = 0;
			if ( oPackInfo.imageIndex < 0 ) oPackInfo.imageIndex = 0;

			// The texture is released before reloading, because GetController loads only when no
			// texture is held; the light call keeps it from re-entering ScrollImage.
			this.StopVideo();
			this.GetController(true);

			if ( PictureView != null && m_CardProviderBack != null )
			{
			    PictureView.SetImage(m_CardProviderBack, 0);
			}
			else if ( PictureView != null )
			{
				// Reached when there is no texture to show, so the view is left empty.
				PictureView.ClearImage();
			}

			if ( TitleLabel != null )
			{
				TitleLabel.SetTextNoLookup( oPackInfo.title );
			}

			PrevPicButton?.SetEnabled( (oPackInfo.imageIndex > 0) );
		    NextPicButton?.SetEnabled( (oPackInfo.imageIndex < (oPackInfo.imageCount-1)) );
		}

		public void ChangePack(sbyte a_iStep)
		{
		    // Wraps like the image index, so with a single pack every step lands on 0; the new
		    // pack always starts at its first image.
		    m_CurPack += a_iStep;
		    if (m_CurPack < 0)
		    {
		        m_CurPack = (sbyte)(m_Packs.Length - 1);
		    }

		    if (m_CurPack >= m_Packs.Length) m_CurPack = 0;
		    if (m_CurPack < 0) m_CurPack = 0;

		    m_Packs[m_CurPack].imageIndex = 0;

		    this.ScrollImage(0);
		    this.SetDesc();

		    PrevDlcButton?.SetEnabled( (m_CurPack > 0) );
		    NextDlcButton?.SetEnabled( (m_CurPack < (m_Packs.Length - 1)) );
		}

		/// <summary>
		/// Also serves as the callback of its own question. When the pack is owned, a negative
		/// result shows the question whose answer comes back here, zero stops, and a positive
		/// result carries on to buying.
		/// </summary>
		public void Purchase(MessageWindowManager.PopupResult a_eTryAgain = MessageWindowManager.PopupResult.Closed)
		{
			if ( m_CurPack == 0 && m_Session.HasDecksDlc() )
			{
				if ( ((int)a_eTryAgain) < 0 )
				{
					Screen.SetButtonCaptions(LanguageManager.FetchText("Common_ButtonContinue")?.GetKey(), null);
					Screen.ShowQuestion(null, LanguageManager.FetchText("Upgrades_YourAlreadyOwnThisItem")?.GetKey(), new MessageWindowManager.PopupCallback(this.Purchase));
					return;
				}
				else if ( ((int)a_eTryAgain) == 0 )
				{
					return;
				}
			}

			// On touch platforms pack 0 opens the store page online and other packs only log;
			// elsewhere buying reports not implemented.
			if ( PlatformDetector.SupportsTouch() )
			{
				if ( m_CurPack == 0 )
				{
					OnlineLauncher.LaunchInternal( Context, Screen, "Going online...", "https://publisher.example/solitaire/pack/card_decks_pack.html", OnlineLauncher.GoOnlineMode.Never, OnlineLauncher.ExitMode.Prompt );
					return;
				}
				else
				{
					Log2.Error("Not supported for pack: " + m_CurPack);
				}
			}
			else
			{
				Log2.ReportNotImplemented(null);
			}

		}

		public void ShowInfo()
		{
			if ( m_CurPack != 0 )
			{
				Log2.Error("Not supported for pack: " + m_CurPack);
				return;
			}

			if ( m_CurPack == 0 && m_Session.HasDecksDlc() )
			{
				Screen.ShowMessage(LanguageManager.FetchText("Upgrades_YourAlreadyOwnThisItem"));
				return;
			}

			this.StopVideo();
			// The preview texture is released before switching, and the pack index is passed as a
			// boxed sbyte.
			Screen.OpenScreen( MainMenuScreen2.DlcCodeScreen, m_CurPack );
		}

		public void Close()
		{
			this.StopVideo();
			Screen.GoBack();
		}

		/// <summary>
		/// Display data for one pack; imageIndex marks the preview being shown and ScrollImage
		/// keeps it within 0 to imageCount-1.
		/// </summary>
		private class PackData
		{
			public bool isLoaded;
			public string title;
			public string description;
			public sbyte imageCount;
			public sbyte imageIndex;
			public string[] imagePaths = new string[11];
		} // class

	} // class

} // namespace
