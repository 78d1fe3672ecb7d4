/*
 * Keeps an ordered list of WindowGroup objects for a MessageWindowManager owner, tracks which
 * groups are active, and drives their loading, ticking, drawing and input. Each input entry point
 * first gives the event to the hovered control of the focused window in the first active group
 * when that control is dragging. Otherwise it offers the event to the active groups in list order,
 * and stops as soon as a handler closes the owner, removes its group, or the manager is finalized.
 * Refresh draws the inactive groups first, then the active non-popup groups, and UpdatePopup draws
 * the popup group separately. The fade flag and amount are shared state that both draw paths read.
 */
namespace Core
{
    using App;
    using Engine;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class CollectionManager
    {
        /// <summary>
        /// Cleared by the finalizer; the scroll, pointer, gesture and command loops check it after
        /// each handler call and stop, reporting the event as consumed, once it is false.
        /// </summary>
        private bool isAlive;
        public MessageWindowManager Owner;
        public List<WindowGroup> Collections;
        /// <summary>
        /// While true, Refresh calls DrawDimOverlay with FadeAmount before each active non-popup
        /// group it draws, so with two such groups the overlay is drawn twice.
        /// </summary>
        public bool FadeRequested;
        public float FadeAmount;

        public CollectionManager(MessageWindowManager sheet)
        {
            // A null owner is only logged here; if Log2.Fatal returns, construction continues with
            // Owner null, which only ClearCollections and HasFocusHighlight check for.
            if (sheet == null)
            {
                Log2.Fatal("Internal Error (Desktop)");
            }

            this.Owner = sheet;
            this.Collections = new List<WindowGroup>();
            this.FadeRequested = false;
            // Matches the default of StartFade, so a fade started without an argument uses the
            // same dim level.
            this.FadeAmount = 0.5f;
            this.isAlive = true;
        }

        ~CollectionManager()
        {
            // Marks the manager dead before its groups are cleared.
            this.isAlive = false;
            this.ClearCollections();
            this.ClearBackgrounds();
            this.Reset();
        }

        /// <summary>
        /// Calls ResetWindows on every group, active or not; the list itself is kept.
        /// </summary>
        internal void EndAll()
        {
            foreach (WindowGroup bolt in this.Collections)
            {
                bolt.ResetWindows();
            }
        }

        private void ClearBackgrounds()
        {
            foreach (WindowGroup bolt in this.Collections)
            {
                bolt.ClearBackground();
            }
        }

        /// <summary>
        /// Calls LoadAll on every group without stopping at the first failure, and returns true
        /// only if all of them succeed; an empty list gives true.
        /// </summary>
        public bool UpdateAll()
        {
            bool flag = true;
            foreach (WindowGroup bolt in this.Collections)
            {
                if (!bolt.LoadAll())
                {
                    flag = false;
                }
            }
            return flag;
        }

        /// <summary>
        /// Clears every group's background first, then releases each one; unlike RemoveCollection
        /// and ClearCollections, the groups stay in the list.
        /// </summary>
        public void Reset()
        {
            this.ClearBackgrounds();
            foreach (WindowGroup bolt in this.Collections)
            {
                bolt.Release();
            }
        }

        /// <summary>
        /// A duplicate id is logged and returns null with nothing changed. Otherwise every existing
        /// group is deactivated and the new one is appended and activated. Example: with A active
        /// and B inactive, adding C leaves only C active, so GetTopCollection returns C.
        /// </summary>
        public WindowGroup AddCollection(string id)
        {
            if (this.ContainsCollection(id))
            {
                Log2.Error("Collection already exists: " + id);
                return null;
            }

            WindowGroup bolt = new WindowGroup(this.Owner, id, this);
            foreach (WindowGroup bolt2 in this.Collections)
            {
                bolt2.Deactivate();
            }

            this.Collections.Add(bolt);
            bolt.Activate();
            return bolt;
        }

        /// <summary>
        /// Matching is by exact name; an unknown id is logged and returns false.
        /// </summary>
        public bool RemoveCollection(string id)
        {
            WindowGroup src = this.Collections.Where(bolt => bolt.name.Equals(id)).FirstOrDefault();
            if (src == null)
            {
                Log2.Error("Could not find collection");
                return false;
            }

            // Release runs before CloseAll, and only then does the group leave the list, so input
            // loops that test ContainsCollection by name afterwards stop.
            src.Release();
            src.CloseAll();
            this.Collections.Remove(src);
            return true;
        }

        /// <summary>
        /// Drops every group without calling Release or CloseAll on them, and asks the owner for a
        /// redraw.
        /// </summary>
        internal void ClearCollections()
        {
            if (this.Owner != null)
            {
                this.Owner.DiscardPopup();
            }

            // If the popup is still on after DiscardPopup, that is logged and the popup is ended
            // explicitly.
            if ((this.Owner != null) && this.Owner.IsPopupOn())
            {
                Log2.Error("Popup was on - turning it off");
                this.Owner.EndPopup();
            }

            this.Collections.Clear();
            if (this.Owner != null)
            {
                this.Owner.RequestRedraw();
            }
        }

        /// <summary>
        /// Deactivates every group and then reactivates only the one chosen by
        /// SelectVisibleCollection, so afterwards at most one group is active.
        /// </summary>
        internal void RefreshCollections()
        {
            foreach (WindowGroup bolt in this.Collections)
            {
                if (bolt.IsActive())
                {
                    bolt.Deactivate();
                }
            }
            this.SelectVisibleCollection();
        }

        /// <summary>
        /// Active groups update their window states, while inactive groups get LateUpdate instead.
        /// The result is true if any active group reported a change.
        /// </summary>
        internal bool TickCollections()
        {
            bool flag = false;
            foreach (WindowGroup bolt in this.Collections)
            {
                if (bolt.IsActive())
                {
                    // UpdateWindowStates is evaluated before the flag test, so every active group
                    // is still updated after one has already returned true.
                    if (bolt.UpdateWindowStates() && !flag)
                    {
                        flag = true;
                    }
                }
                else
                {
                    bolt.LateUpdate();
                }
            }
            return flag;
        }

        /// <summary>
        /// Only records the request; nothing is dimmed until the next Refresh or UpdatePopup reads
        /// these fields.
        /// </summary>
        public void StartFade(float blurAmount = 0.5f)
        {
            this.FadeRequested = true;
            this.FadeAmount = blurAmount;
        }

        public void StopFade()
        {
            this.FadeRequested = false;
        }

        /// <summary>
        /// Two passes: inactive groups first, then active ones, so active groups and their dim
        /// overlay are painted over the inactive ones.
        /// </summary>
        internal void Refresh()
        {
            for (int i = 0; i < this.Collections.Count; i++)
            {
                if (!this.Collections[i].IsActive())
                {
                    this.Collections[i].DrawWindows();
                }
            }

            for (int j = 0; j < this.Collections.Count; j++)
            {
                // The owner's popup group is skipped in this pass; UpdatePopup draws it.
                if ((this.Collections[j] != this.Owner.PopupCollection) && this.Collections[j].IsActive())
                {
                    if (this.FadeRequested)
                    {
                        this.Owner.Hotkeys.DrawDimOverlay(this.FadeAmount);
                    }
                    this.Collections[j].DrawWindows();
                }
            }
        }

        /// <summary>
        /// Returns false when there is no popup group. Otherwise it draws that group and returns
        /// true.
        /// </summary>
        internal bool UpdatePopup()
        {
            if (this.Owner.PopupCollection == null)
            {
                return false;
            }
            // The popup group's name must start with 'M'; otherwise the call is logged and nothing
            // is drawn.
            if (this.Owner.PopupCollection.name[0] != 'M')
            {
                Log2.Error("Invalid popup collection");
                return false;
            }
            // Unlike Refresh, the overlay here depends on the popup group being active, but the
            // popup windows are drawn either way.
            if (this.FadeRequested && this.Owner.PopupCollection.IsActive())
            {
                this.Owner.Hotkeys.DrawDimOverlay(this.FadeAmount);
            }
            this.Owner.PopupCollection.DrawWindows();
            return true;
        }

        /// <summary>
        /// A dragging focused control takes the back action through TryMoveFocus. Otherwise the
        /// first active group resolves its focus, and the method returns false when no group is
        /// active.
        /// </summary>
        internal bool TryHandleBack()
        {
            bool flag = false;
            Control bl = GetTopPopup();
            if ((bl != null) && bl.IsDragging())
            {
                bl.TryMoveFocus();
                return true;
            }

            // When BackGroupMode is nonzero, the group under the mouse is selected first, and the
            // method returns false if there is none.
            if ((this.Owner.Settings.BackGroupMode != 0) && !this.SelectVisibleCollection())
            {
                return false;
            }

            WindowGroup bolt = this.GetTopCollection();
            if (bolt == null)
            {
                flag = false;
            }
            else
            {
                flag = bolt.ResolveFocus();
            }
            return flag;
        }

        /// <summary>
        /// Picks the last group in list order that either has no active area or has the mouse over
        /// its active area, because src is overwritten on each match. Example: A without an area, B
        /// with an area under the mouse and C with an area not under the mouse gives B.
        /// </summary>
        private bool SelectVisibleCollection()
        {
            WindowGroup src = null;
            foreach (WindowGroup bolt2 in this.Collections)
            {
                if (bolt2.hasActiveArea && !this.Owner.IsMouseOver(in bolt2.activeArea, default(Dimension?)))
                {
                    continue;
                }
                src = bolt2;
            }

            // With no candidate, every active group is deactivated and false is returned.
            if (src == null)
            {
                foreach (WindowGroup bolt3 in this.Collections)
                {
                    if (bolt3.IsActive())
                    {
                        bolt3.Deactivate();
                    }
                }
                return false;
            }

            // An already active choice keeps its current focus; a newly activated one gets its top
            // window focused. Other active groups are not deactivated here.
            if (src.IsActive())
            {
                return true;
            }
            src.Activate();
            src.FocusTopWindow();
            return true;
        }

        /// <summary>
        /// Uses the same last-match selection as SelectVisibleCollection, but it activates the
        /// group without focusing its top window or deactivating the others, then routes the key to
        /// it.
        /// </summary>
        internal bool HandleKey(sbyte k, bool control, byte m, bool n)
        {
            Control bl = GetTopPopup();
            if ((bl != null) && bl.IsDragging())
            {
                return bl.HandleAction(k, control, m, n);
            }

            WindowGroup src = null;
            for (int i = 0; i < this.Collections.Count; i++)
            {
                WindowGroup bolt = this.Collections[i];
                // A null entry ends the search and the key is reported as handled.
                if (bolt == null)
                {
                    return true;
                }
                if (bolt.hasActiveArea && !this.Owner.IsMouseOver(in bolt.activeArea, default(Dimension?)))
                {
                    continue;
                }
                src = bolt;
            }

            if (src == null)
            {
                return false;
            }

            if (!src.IsActive())
            {
                src.Activate();
            }
            return src.RouteInput(k, control, m, n);
        }

        /// <summary>
        /// Offers the scroll to each active group in list order; the result is true if any of them
        /// took it.
        /// </summary>
        internal bool HandleAxis(float z)
        {
            Control bl = GetTopPopup();
            if ((bl != null) && bl.IsDragging())
            {
                return bl.HandleScroll(z);
            }

            bool flag = false;
            for (int i = 0; i < this.Collections.Count; i++)
            {
                WindowGroup bolt = this.Collections[i];
                if (bolt == null)
                {
                    return true;
                }

                if (bolt.IsActive())
                {
                    // The name is saved before the handler runs so the group can be looked up
                    // again afterwards, in case the handler removed it.
                    string coll = bolt.name;
                    if (bolt.HandleScroll(z))
                    {
                        flag = true;
                    }
                    // If the manager was finalized, the owner closed, or this group was removed
                    // during the handler, the loop stops and reports the scroll as consumed,
                    // because the list may have changed under it.
                    if (!this.isAlive || !this.Owner.IsOpen() || !this.ContainsCollection(coll))
                    {
                        return true;
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// Works like HandleAxis: a dragging focused control gets HandleCommand, and otherwise each
        /// active group gets HandleKey, with the same stop checks after each call.
        /// </summary>
        internal bool HandlePointer(VirtualKey mouseState)
        {
            bool flag = false;
            Control bl = GetTopPopup();
            if ((bl != null) && bl.IsDragging())
            {
                return bl.HandleCommand(mouseState);
            }

            for (int i = 0; i < this.Collections.Count; i++)
            {
                WindowGroup bolt = this.Collections[i];
                if (bolt == null)
                {
                    return true;
                }

                if (bolt.IsActive())
                {
                    string coll = bolt.name;
                    WindowGroup clicked = bolt;
                    if (bolt.HandleKey(mouseState))
                    {
                        flag = true;
                    }

                    if ((!this.isAlive || !this.Owner.IsOpen()) || (!this.ContainsCollection(coll) || (bolt != clicked)))
                    {
                        return true;
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// Works like HandlePointer, but a dragging focused control gets HandleOtherKey and each
        /// active group gets TryHandleKey.
        /// </summary>
        internal bool HandleGesture(VirtualKey mouseState)
        {
            bool flag = false;
            Control bl = GetTopPopup();
            if ((bl != null) && bl.IsDragging())
            {
                return bl.HandleOtherKey(mouseState);
            }

            for (int i = 0; i < this.Collections.Count; i++)
            {
                WindowGroup bolt = this.Collections[i];
                if (bolt == null)
                {
                    return true;
                }

                if (bolt.IsActive())
                {
                    string coll = bolt.name;
                    WindowGroup other = bolt;
                    if (bolt.TryHandleKey(mouseState))
                    {
                        flag = true;
                    }

                    if ((!this.isAlive || !this.Owner.IsOpen()) || (!this.ContainsCollection(coll) || (bolt != other)))
                    {
                        return true;
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// Works like HandlePointer, but a dragging focused control gets HandleInput and each
        /// active group gets HandleNavigation.
        /// </summary>
        public bool HandleCommand(MessageWindowManager.InputEvent az)
        {
            bool flag = false;
            Control bl = GetTopPopup();
            if ((bl != null) && bl.IsDragging())
            {
                return bl.HandleInput(az);
            }

            for (int i = 0; i < this.Collections.Count; i++)
            {
                WindowGroup bolt = this.Collections[i];
                if (bolt == null)
                {
                    return true;
                }

                if (bolt.IsActive())
                {
                    string coll = bolt.name;
                    WindowGroup other = bolt;
                    if (bolt.HandleNavigation(az))
                    {
                        flag = true;
                    }

                    if ((!this.isAlive || !this.Owner.IsOpen()) || (!this.ContainsCollection(coll) || (bolt != other)))
                    {
                        return true;
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// Movement goes only to the focused control, whether it is dragging or not; with no such
        /// control it returns false and no group sees it.
        /// </summary>
        public bool HandleDrag(float mX, float mY)
        {
            Control bl = GetTopPopup();
            if (bl == null)
            {
                return false;
            }

            return bl.HandleAxis(mX, mY);
        }

        internal WindowGroup GetFirstCollection()
        {
            if (this.Collections.Count > 0)
            {
                return this.Collections[0];
            }
            return null;
        }

        /// <summary>
        /// The top group is the first active one in list order; AddCollection keeps that
        /// unambiguous by deactivating the others before it appends.
        /// </summary>
        internal WindowGroup GetTopCollection()
        {
            return this.Collections.Where(bolt => bolt.IsActive()).FirstOrDefault();
        }

        /// <summary>
        /// Gives the top group's focused window through FindFocusedWindow, while GetTopDisplay
        /// below uses GetActiveWindow instead.
        /// </summary>
        internal Window GetTopPage()
        {
            WindowGroup bolt = this.GetTopCollection();
            if (bolt == null)
            {
                return null;
            }
            return bolt.FindFocusedWindow();
        }

        internal Window GetTopDisplay()
        {
            WindowGroup bolt = this.GetTopCollection();
            if (bolt == null)
            {
                return null;
            }
            return bolt.GetActiveWindow();
        }

        /// <summary>
        /// Walks from the top group to its focused window to that window's hovered button,
        /// returning null as soon as any step is missing. Every input entry point tests this
        /// control for IsDragging.
        /// </summary>
        internal Control GetTopPopup()
        {
            Window bw = this.GetTopPage();
            if (bw == null)
            {
                return null;
            }
            return bw.GetHoveredButton(false);
        }

        /// <summary>
        /// The msg flag turns off logging for lookups where a missing group is expected.
        /// </summary>
        /// <summary>
        /// The control that has the keyboard or pad focus: the hovered button of the focused window
        /// in the top group, or null.
        /// </summary>
        internal Control FocusedControl
        {
            get { return this.GetTopPopup(); }
        }

        /// <summary>
        /// True while keyboard or pad navigation has a highlighted control, so its outline is drawn.
        /// </summary>
        internal bool HasFocusHighlight
        {
            get { return this.Owner != null && this.Owner.GetHighlightedControl() != null; }
        }

        /// <summary>
        /// Null, empty and unknown ids all return null. Names are compared with string.Equals, so
        /// case matters, and the first match wins.
        /// </summary>
        internal WindowGroup FindCollection(string id, bool msg = true)
        {
            if (string.IsNullOrEmpty(id))
            {
                if (msg)
                {
                    Log2.Error("No Collection ID");
                }
                return null;
            }

            WindowGroup bolt = this.Collections.Where(ull => ull.name.Equals(id)).FirstOrDefault();
            if (bolt == null)
            {
                if (msg)
                {
                    Log2.Error("ID: '" + id + "' not found");
                }
                return null;
            }
            return bolt;
        }

        /// <summary>
        /// AddCollection uses this to reject duplicates, and the input loops use it to see whether
        /// a handler removed its group. A null or empty id is always logged and counts as absent.
        /// </summary>
        internal bool ContainsCollection(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                Log2.Error("No Collection ID");
                return false;
            }

            if (this.Collections.Where(bolt => bolt.name.Equals(id)).FirstOrDefault() == null)
            {
                return false;
            }
            return true;
        }
    }
}
