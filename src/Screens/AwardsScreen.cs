/*
 * Shows the tracked awards as a table with name, next-task and medal columns, and drops the task
 * column on a phone held in portrait. ApplyData picks the column layout and row count, registers
 * DrawRowMedals as the table's draw callback and calls RebuildRows to fill the rows from the
 * tracker's sorted list. That list is kept in sortedAwards and shared by the colouring, drawing
 * and detail code, which all index it by row. Update advances a ping-pong animator each frame and
 * blends the gold colour towards the highlight colour, so gold rows and medals pulse. Selecting a
 * row shows a message with that award's task and completion text.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Core;

using App;
using Engine;
using DeckGenerator;
using static Engine.Colour;

namespace Screens
{
	public class AwardsScreen: LayoutScreen
	{
		// Fields

		private AwardTracker awards;
		/// <summary>
		/// Awards in the tracker's sorted order; row i of the table shows entry i, so per-row
		/// lookups index this list.
		/// </summary>
		private List<AwardTracker.Award> sortedAwards;
		/// <summary>
		/// Column indices, where -1 marks a column that is not shown; most uses check for &gt;= 0
		/// first.
		/// </summary>
		private sbyte taskColumn;

		private sbyte nameColumn;
		private sbyte medalColumn;
		private sbyte columnCount;
		private bool showCompleted;
		private float textAlpha;
		private ColourRGBA goldColour;

		/// <summary>
		/// Progress bar height per layout, indexed like the arrays below by the screen layout's
		/// numeric value, so that value must fall in 0..4.
		/// </summary>
		private readonly float[] barHeights = { 40, 15, 20, 40, 40 };
		private DesktopHelper.Animator pulse;

		/// <summary>
		/// Row height per layout; ApplyData divides the table's content height by it to get the
		/// visible row count.
		/// </summary>
		private static readonly float[] rowHeights = { 50, 50, 100, 40, 50 };
		private static readonly float[] unearnedBadgeSizes = { 50, 50, 80, 40, 50 };
		private static readonly float[] medalSizes = { 50, 50, 90, 40, 40 };

		private static readonly ColourRGBA completedTextColour = new ColourRGBA(GreenA, 0.3F);
		private static readonly ColourRGBA taskTextColour = new ColourRGBA(White1, 0.7F);
		private static readonly Microsoft.Xna.Framework.Vector2 taskTextScale = new Microsoft.Xna.Framework.Vector2(0.8F, 0.8F);



		// Constructors

		public AwardsScreen(ScreenHost engine, AwardTracker awards)
			: base(engine)
		{
			Log2.Assert(awards != null, "No awards.");

			this.awards = awards;

			// Default three-column layout; ApplyData may replace it depending on platform and
			// orientation.
			this.nameColumn = 0;
			this.taskColumn = 1;
			this.medalColumn = 2;
			this.columnCount = 3;

			this.showCompleted = false;
			this.textAlpha = 1;
		}



		// Methods

		public override void ApplyData(object param)
		{
			// Phone in portrait: the task column is dropped and the medal column moves to index 1,
			// leaving two columns.
			if (PlatformDetector.IsPhoneActive() && this.screenLayout.IsPortraitNow())
			{
				this.taskColumn = -1;
				this.nameColumn = 0;
				this.medalColumn = 1;
				this.columnCount = 2;
			}
			else
			{
				this.nameColumn = 0;
				this.taskColumn = 1;
				this.medalColumn = 2;
				this.columnCount = 3;
			}

			if (this.tasksButton != null)
			{
				TableView.TableOptions options = new TableView.TableOptions();
				options.ShowHeading = true;
				options.AlternateRows = true;
				options.UseFullRowBounds = true;
				options.SelectionEnabled = true;
				this.tasksButton.ApplyOptions(options);

				Dimension area = this.tasksButton.GetContentBounds();

				this.tasksButton.SetColumnCount(this.columnCount);

				// The percentages add to 100 in both layouts, 25+55+20 or 60+40.
				if (this.taskColumn >= 0)
				{
					this.tasksButton.SetColumnPercentage(this.nameColumn, 25, true);
					this.tasksButton.SetColumnPercentage(this.taskColumn, 55, true);
					this.tasksButton.SetColumnPercentage(this.medalColumn, 20, true);
				}
				else
				{
					this.tasksButton.SetColumnPercentage(this.nameColumn, 60, true);
					this.tasksButton.SetColumnPercentage(this.medalColumn, 40, true);
				}

				this.tasksButton.SetColumnAlignment(this.nameColumn, TextRenderer.HorizontalAlignment.Left);
				if (this.taskColumn >= 0)
				{
					this.tasksButton.SetColumnAlignment(this.taskColumn, TextRenderer.HorizontalAlignment.Left);
				}
				this.tasksButton.SetColumnAlignment(this.medalColumn, TextRenderer.HorizontalAlignment.Center);

				// Clamped to at least 1 so the division below cannot be by zero; for example, a
				// 500-high area with a row height of 100 gives 5 rows.
				float deep = rowHeights[(int)this.screenLayout.GetLayout(AppGame.Layout.Unset)];
				if (deep < 1)
				{
					deep = 1;
				}
				int rowCount = (int)(area.H / deep);

				this.tasksButton.SetSizeMode(TableView.SizeMode.None, rowCount);
				// DrawRowMedals paints progress bars and badges over the rows whenever the table
				// draws.
				this.tasksButton.SetDrawCallback(new Control.DrawHandler(this.DrawRowMedals), 0);
				this.tasksButton.SetFocusState(true, true);

				this.RebuildRows();
			}

			// Dispatch routes the extra button to awards.NotifyChanged, so the button is disabled
			// when the tracker has no changed handler.
			if (this.mainWindow != null && this.mainWindow.GetExtraButton() != null && this.mainWindow.GetExtraButton().IsEnabled() && !this.awards.HasChangedHandler())
			{
				this.mainWindow.GetExtraButton().Disable();
			}
		}

		public void RebuildRows()
		{
			if (this.tasksButton == null)
			{
				Log2.ReportNotSetup(null);
				return;
			}

			// Preserve the scroll position
			int selectedIndex = this.tasksButton.GetFirstVisibleRow();

			// Sized for five columns whatever columnCount is; the slots of absent columns stay
			// null.
			LocalizedText[] headings = new LocalizedText[5];

			if (this.nameColumn >= 0)
			{
				headings[this.nameColumn] = LanguageManager.FetchTextOrDefault("Awards_Name", "Name", false);
			}
			if (this.taskColumn >= 0)
			{
				headings[this.taskColumn] = LanguageManager.FetchTextOrDefault("Awards_NextTask", "Next Task", false);
			}
			if (this.medalColumn >= 0)
			{
				headings[this.medalColumn] = LanguageManager.FetchTextOrDefault("Awards_Medal", "Medal", false);
			}

			this.tasksButton.SetHeadingTexts(headings);

			// Clone the awards
			bool flag = false;
			if (this.sortedAwards == null)
			{
				this.sortedAwards = this.awards.GetSortedAwards();
				flag = true;
			}
			else
			{
				// Records the previous order of award IDs, so a reorder or a change in count
				// forces a full rebuild instead of in-place text updates.
				int previousCount = this.sortedAwards.Count;
				ScreenId[] previousIds = new ScreenId[this.sortedAwards.Count];
				for (int j = 0; j < this.sortedAwards.Count; j++)
				{
					previousIds[j] = new ScreenId((uint)this.sortedAwards[j].GetId());
				}

				this.sortedAwards = this.awards.GetSortedAwards();

				if (previousCount == this.sortedAwards.Count)
				{
					for (int j = 0; j < this.sortedAwards.Count; j++)
					{
						if (this.sortedAwards[j].GetId() != previousIds[j])
						{
							flag = true;
							break;
						}
					}
				}
				else
				{
					flag = true;
				}
			}

			// Complete the items
			bool result = false;
			// Rows are cleared and re-added if the order changed or the table's row count differs
			// from the list; otherwise each existing row's texts are overwritten in place by
			// index.
			if (flag || this.tasksButton.GetRowCount() != this.sortedAwards.Count)
			{
				this.tasksButton.RemoveAllRows();
				result = true;
			}

			for (int i = 0; i < this.sortedAwards.Count; i++)
			{
				AwardTracker.Award award = this.sortedAwards[i];

				// A null award still yields a row, with null texts, so row indices stay aligned
				// with sortedAwards.
				string[] columns = new string[5];
				if (award != null)
				{
					if (this.nameColumn >= 0)
					{
						columns[this.nameColumn] = award.GetTitle();
					}

					if (this.taskColumn >= 0)
					{
						columns[this.taskColumn] = GetTaskText(award, this.showCompleted);
					}
				}

				if (result)
				{
					this.tasksButton.AddRowWithTexts(columns);
				}
				else
				{
					this.tasksButton.SetRowTexts(i, columns);
				}
			}

			this.UpdateRowColours();

			// After a full rebuild, scrolls back to the row that was first visible before it; a
			// negative index skips the scroll.
			if (result)
			{
				if (selectedIndex >= 0)
				{
					this.tasksButton.ScrollToRow(selectedIndex);
				}
			}
		}

		/// <summary>
		/// box selects completed-text mode, in which an award whose threshold at its current level
		/// is zero or less gives null. A locked award that is not hidden gives null in both modes.
		/// Otherwise task mode gives the threshold text for every level but Gold, while Gold in
		/// task mode, or any level in completed mode, gives the progress text.
		/// </summary>
		private static string GetTaskText(AwardTracker.Award award, bool box)
		{
			if (box && award.GetThresholds()[(int)award.GetLevel()] <= 0)
			{
				return null;
			}

			if ((int)award.GetLevel() == (int)AwardTracker.Level.Locked && !award.IsHidden())
			{
				return null;
			}

			if (!box && award.GetLevel() != AwardTracker.Level.Gold)
			{
				return award.GetThresholdText();
			}

			return award.GetProgressText();
		}

		/// <summary>
		/// Update calls this every frame so the pulsing goldColour reaches the gold cells. Other
		/// rows use the level colour for the name and a fixed task colour whose alpha is scaled by
		/// textAlpha; for example, 0.7 times 1 stays 0.7.
		/// </summary>
		private void UpdateRowColours()
		{
			if (this.tasksButton == null)
			{
				Log2.ReportNotSetup(null);
				return;
			}

			if (this.sortedAwards == null)
			{
				return;
			}

			for (int i = 0; i < this.sortedAwards.Count; i++)
			{
				AwardTracker.Award award = this.sortedAwards[i];

				if (award != null)
				{
					if (this.taskColumn >= 0)
					{
						if (award.GetLevel() == AwardTracker.Level.Gold)
						{
							this.tasksButton.SetCellColour(i, this.taskColumn, this.goldColour);
						}
						else if (this.showCompleted)
						{
							this.tasksButton.SetCellColour(i, this.taskColumn, new ColourRGBA(completedTextColour.R, completedTextColour.G, completedTextColour.B, completedTextColour.A * this.textAlpha));
						}
						else
						{
							this.tasksButton.SetCellColour(i, this.taskColumn, new ColourRGBA(taskTextColour.R, taskTextColour.G, taskTextColour.B, taskTextColour.A * this.textAlpha));
						}
						// Applies taskTextScale (0.8, 0.8) to the same cell through the Vector2
						// overload.
						this.tasksButton.SetCellColour(i, this.taskColumn, taskTextScale);
					}

					if (this.nameColumn >= 0)
					{
						if (award.GetLevel() == AwardTracker.Level.Gold)
						{
							this.tasksButton.SetCellColour(i, this.nameColumn, this.goldColour);
						}
						else
						{
							this.tasksButton.SetCellColour(i, this.nameColumn, AwardTracker.GetLevelColour(award.GetLevel()));
						}
					}
				}
			}
		}

		/// <summary>
		/// Draw callback for the table: for each row near the visible range, draws a progress bar
		/// along the bottom of the row and then the row's badge. It draws nothing until Update has
		/// created the pulse animator.
		/// </summary>
		private void DrawRowMedals(Control list, in Dimension area, TextureButtonManager.ButtonState2 state, int index)
		{
			if (this.tasksButton == null)
			{
				return;
			}

			if (this.pulse == null)
			{
				return;
			}

			if (this.sortedAwards == null)
			{
				return;
			}

			this.tasksButton.UpdateScrollBounds(false);

			// Get the height of the progress bar
			float medalHeight = this.barHeights[(int)this.screenLayout.GetLayout(AppGame.Layout.Unset)];

			// Determine the first and last item indices to include in the rendering loop
			int firstItem = this.tasksButton.GetFirstVisibleRow() - 2;
			int lastItem = this.tasksButton.GetLastVisibleRow() + 1;

			// Loop through the visible rows in the list
			for (int i = firstItem; i <= lastItem; i++)
			{
				// The widened range can run past either end of the list, so out-of-range indices
				// are skipped.
				if (i >= 0 && i < this.sortedAwards.Count)
				{
					AwardTracker.Award award = this.sortedAwards[i];

					if (award != null)
					{
						// Draw a rectangle behind the text to actually display the next task completion percentage
						if (award.GetPercent() >= 0)
						{
							int percentage;
							ColourRGBA color;
							// Gold always draws a full-width bar in the pulsing gold colour; other
							// levels use their own percentage and level colour.
							if (award.GetLevel() == AwardTracker.Level.Gold)
							{
								percentage = 100;
								color = this.goldColour;
							}
							else
							{
								percentage = award.GetPercent();
								color = (ColourRGBA)AwardTracker.GetLevelColour(award.GetLevel());
							}

							if (this.taskColumn >= 0)
							{
								// Three-column layout: the bar spans all of column 0 plus the
								// percentage of column 1 and ends 2 units above the row bottom;
								// for example, widths 200 and 400 at 50% give 200 + 200 = 400.
								if (this.tasksButton.GetCellBounds2(i, 0, out Dimension dimTask) && this.tasksButton.GetCellBounds2(i, 1, out Dimension dimReward))
								{
									this.awards.DrawFrame(new Dimension(dimTask.X, dimReward.Bottom - medalHeight - 2, dimTask.W + dimReward.W * percentage / 100, medalHeight), color);
								}
							}
							else
							{
								if (this.tasksButton.GetRowBounds(i, out Dimension dimTask))
								{
									// Two-column layout: the bar covers that percentage of the
									// whole row; for example, a row 600 wide at 25% gives 150.
									this.awards.DrawFrame(new Dimension(dimTask.X, dimTask.Bottom - medalHeight - 2, dimTask.W * percentage / 100, medalHeight), color);
								}
							}
						}

						// Draw the medal
						if ((int)award.GetLevel() == (int)AwardTracker.Level.Locked)
						{
							// A locked award that is not hidden shows an unearned badge at scale
							// 1, centred in its task column cell.
							if (!award.IsHidden() && this.tasksButton.GetCellBounds2(i, this.taskColumn, out Dimension dimTask))
							{
								this.awards.DrawBadge(award.GetLevel(), dimTask.CenterX, dimTask.CenterY, unearnedBadgeSizes[(int)this.screenLayout.GetLayout(AppGame.Layout.Unset)], true, 1, 1);
							}
						}
						else if ((int)award.GetLevel() > 1)
						{
							// Only levels whose numeric value exceeds 1 get a medal in the medal
							// column. Gold and Silver pulse in size: a pulse value of 0.5 gives
							// 0.95 for Gold and 0.875 for Silver, while other levels stay at 0.8.
							if (this.tasksButton.GetCellBounds2(i, this.medalColumn, out Dimension dimReward))
							{
								float scale;
								if (award.GetLevel() == AwardTracker.Level.Gold)
								{
									scale = 0.9F + this.pulse.Value * 0.1F;
								}
								else if (award.GetLevel() == AwardTracker.Level.Silver)
								{
									scale = 0.85F + this.pulse.Value * 0.05F;
								}
								else
								{
									scale = 0.8F;
								}
								this.awards.DrawBadge(award.GetLevel(), dimReward.CenterX, dimReward.CenterY, medalSizes[(int)this.screenLayout.GetLayout(AppGame.Layout.Unset)], true, scale, 1);
							}
						}
					}
				}
			}

			this.tasksButton.Repaint();
		}

		public bool CanClose()
		{
			return true;
		}

		public void OnHide()
		{
		}

		/// <summary>
		/// Creates the ping-pong animator on the first update; until then DrawRowMedals returns
		/// without drawing.
		/// </summary>
		public override void Update()
		{
			if (this.pulse == null)
			{
				this.pulse = new DesktopHelper.Animator(this.screenLayout, DesktopHelper.Animator.AnimatorMode.PingPong, 0.5F);
			}

			// The animator's advanced value blends gold towards the highlight colour, and
			// UpdateRowColours then pushes the new colour into the gold cells.
			this.goldColour = MathUtil.Lerp((ColourRGBA)AwardTracker.GoldColour, (ColourRGBA)AwardTracker.HighlightColour, this.pulse.Advance(out _));

			this.UpdateRowColours();
		}

		/// <summary>
		/// Returns true for events from the extra button, the hide button or the table, and false
		/// for any other control; a table event opens details only for a non-negative caret index.
		/// </summary>
		public override bool Dispatch(Control ctl, Control.ControlEvent arguments)
		{
			if (this.mainWindow != null && this.mainWindow.IsExtraButton(ctl))
			{
				if (this.awards != null)
				{
					this.awards.NotifyChanged();
				}
			}
			else if (this.mainWindow != null && this.mainWindow.IsHideButton(ctl))
			{
				CloseScreen();
			}
			else if (ctl == this.tasksButton)
			{
				if (arguments.CaretIndex >= 0)
				{
					ShowAwardDetails(arguments.CaretIndex);
				}
			}
			else
			{
				return false;
			}
			return true;
		}

		public override void HandleEvent(ScreenView request)
		{
		}

		/// <summary>
		/// Builds a completed message and a next-task message from GetTaskText. Gold shows only the
		/// completed message; otherwise the task message and the completed message are joined by a
		/// blank line, and either one is shown alone if the other is empty. An out-of-range index,
		/// a null award or two empty messages show nothing.
		/// </summary>
		private void ShowAwardDetails(int index)
		{
			if (this.sortedAwards != null && index >= 0 && index < this.sortedAwards.Count)
			{
				AwardTracker.Award award = this.sortedAwards[index];

				if (award != null)
				{
					string completedText = GetTaskText(award, true);
					string taskText = GetTaskText(award, false);

					string completedMessage;
					if (StringExtensions.IsNotNullOrEmpty(completedText))
					{
						completedMessage = LanguageManager.FetchTextOrDefault("Awards_Completed", "Completed", false)?.GetKey() + ":\n" + completedText;
					}
					else
					{
						completedMessage = null;
					}

					string taskMessage;
					if (StringExtensions.IsNotNullOrEmpty(taskText))
					{
						// Trailing periods are trimmed before the percentage is appended, so "Win
						// 10 games." at 40 becomes "Win 10 games (40% complete).".
						if (award.GetPercent() > 0)
						{
							taskMessage = LanguageManager.FetchTextOrDefault("Awards_NextTask", "Next Task", false)?.GetKey() + ":\n" + taskText.TrimEnd('.') + string.Format(" ({0}% complete).", award.GetPercent());
						}
						else
						{
							taskMessage = LanguageManager.FetchTextOrDefault("Awards_NextTask", "Next Task", false)?.GetKey() + ":\n" + taskText;
						}
					}
					else
					{
						taskMessage = null;
					}

					if (award.GetLevel() == AwardTracker.Level.Gold)
					{
						Screen.ShowMessage(award.GetTitle(), completedMessage);
						return;
					}

					if (StringExtensions.IsNotNullOrEmpty(completedMessage) && StringExtensions.IsNotNullOrEmpty(taskMessage))
					{
						Screen.ShowMessage(award.GetTitle(), taskMessage + "\n\n" + completedMessage);
						return;
					}

					if (StringExtensions.IsNotNullOrEmpty(taskMessage))
					{
						Screen.ShowMessage(award.GetTitle(), taskMessage);
						return;
					}

					if (StringExtensions.IsNotNullOrEmpty(completedMessage))
					{
						Screen.ShowMessage(award.GetTitle(), completedMessage);
						return;
					}
				}
			}
		}

		private void CloseScreen()
		{
			// OnHide runs before GoBack leaves the screen.
			this.OnHide();

			Screen.GoBack();
		}
	}
}
