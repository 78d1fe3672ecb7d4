/*
 * Opens web pages from the app and tracks in-app product purchases. OnlineLauncher keeps the
 * program, the message window and the target URL in static fields between a launch call and the
 * later prompt answer or quit callback. It uses two mode values to decide whether to ask the user,
 * quit first, or open the browser at once, and it clears that state through Reset after the URL
 * goes to the macOS workspace or the user declines. ProductStore holds one ProductEntry per
 * configured id, found by string through FindProductIndex and by index through GetProductEntry. It
 * tracks a product-fetch state (productsState -1, 0, 1) and a single-purchase state driven by
 * BeginPurchase, SetPurchaseStatus and CompletePurchase. Several store operations only log that
 * they are not implemented and return false or null.
 */
using global::App;
using global::Core;
using global::System;

using Foundation;
using AppKit;

namespace App.Friends
{
    public static class OnlineLauncher // Online browser.
    {
        /// <summary>
        /// LaunchInternal reads it this way: Always, or Prompt on a desktop or unset platform when
        /// the program's ViewportManager.needsRefresh is false, shows a question in the window
        /// before anything else happens; Never, or Prompt in any other case, skips the question.
        /// </summary>
        public enum GoOnlineMode
        {
            Never,
            Prompt,
            Always
        }

        /// <summary>
        /// Decides whether the program is quit before the URL opens: Always on every platform,
        /// IfOffline on any platform that is not a phone or tablet, Prompt only on a desktop or
        /// unset platform with needsRefresh false, and Never not at all.
        /// </summary>
        public enum ExitMode
        {
            Never,
            Prompt,
            IfOffline,
            Always
        }

        // Program. Null after stopping.
        private static AppGame program;
        // Window. Null after stopping.
        private static MessageWindowManager window;
        /// <summary>
        /// URL that the prompt callbacks and the quit callback open later; Launch builds it,
        /// LaunchInternal replaces it, and Reset sets it to null.
        /// </summary>
        private static string targetUrl;

        /// <summary>
        /// Builds the full URL from the fixed site root, adding a slash and relPath when relPath is
        /// not null, so relPath "news" gives the root plus "/news" and null gives the root alone;
        /// the result is stored in targetUrl before LaunchInternal runs.
        /// </summary>
        public static void Launch(AppGame p, MessageWindowManager w, string exitPromptOrNull, string relPath, GoOnlineMode autoBrowserBehavior, ExitMode startOperation)
        {
            targetUrl = "https://www.studio.example";
            if (relPath != null)
            {
                targetUrl += "/";
                targetUrl += relPath;
            }
            LaunchInternal(p, w, exitPromptOrNull, targetUrl, autoBrowserBehavior, startOperation); // Version with url.
        }

        /// <summary>
        /// Stores the caller's program, window and URL in the static fields, then takes one of
        /// three paths: show a question whose answer goes to OnExitPromptResult or
        /// OnGoOnlinePromptResult, quit the program and open the URL afterwards, or open the URL at
        /// once. For example, GoOnlineMode.Never with ExitMode.Always asks nothing and goes
        /// straight to the quit path, while Always with Never and a stored window shows the
        /// go-online question.
        /// </summary>
        public static void LaunchInternal(AppGame p, MessageWindowManager w, string exitPromptOrNull, string url, GoOnlineMode autoBrowserBehavior, ExitMode startOperation)
        {
            // A second launch with a different program or window only logs here; the new values
            // still overwrite the stored ones below.
            if (OnlineLauncher.program != null && p != null && OnlineLauncher.program != p)
            {
                Log2.Error("Already going online with another program.");
            }
            if (OnlineLauncher.window != null && w != null && OnlineLauncher.window != w)
            {
                Log2.Error("Already going online with another mwin.");
            }

            OnlineLauncher.program = p;
            OnlineLauncher.window = w;
            if (OnlineLauncher.targetUrl != url)
            {
                OnlineLauncher.targetUrl = url;
            }
            // URLs longer than 506 characters are refused and all stored state is cleared, so no
            // prompt or callback follows.
            if (OnlineLauncher.targetUrl.Length > 506)
            {

                Log2.Error("Path too long");
                OnlineLauncher.Reset(); // Don't even open the web browser.
                return;
            }

            var autoBrows = false;
            var autoExit = false;

            // When the program's ViewportManager.needsRefresh is true, neither Prompt mode takes
            // effect; with no program this stays false.
            var viewingDemo = false;
            if (p != null)
            {
                viewingDemo = p.ViewportManager.needsRefresh;
            }
            switch (autoBrowserBehavior)
            {
                case GoOnlineMode.Prompt:
                    if (PlatformDetector.IsDesktopOrUnset() && !viewingDemo)
                    {
                        autoBrows = true;
                    }
                    break;

                case GoOnlineMode.Always:
                    autoBrows = true;
                    break;

                case GoOnlineMode.Never:
                    break;
            }
            switch (startOperation)
            {
                case ExitMode.Prompt:
                    if (PlatformDetector.IsDesktopOrUnset() && !viewingDemo)
                    {
                        autoExit = true;
                    }
                    break;

                case ExitMode.IfOffline:
                    if (!PlatformDetector.IsPhoneOrTablet())
                    {
                        autoExit = true;
                    }
                    break;

                case ExitMode.Always:
                    autoExit = true;
                    break;

                case ExitMode.Never:
                    break;
            }
            // A question is shown only when a window is stored; if autoBrows is set but there is
            // no window, control falls through to the quit or open paths below without asking.
            if (autoBrows && OnlineLauncher.window != null)
            {
                if (autoExit)
                {
                    // Because Apple doesn't like goto web page and then exit button; sometimes they say that that implies that you should have used the back button instead.
                    // And also that users click more than once, thus opening more than one web page.

                    if (exitPromptOrNull != null)
                    {
                        OnlineLauncher.window.ShowQuestion(null, exitPromptOrNull, OnlineLauncher.OnExitPromptResult);
                    }
                    else if (LanguageManager.HasToken("Misc_ExitProgramAndGoOnline"))
                    {
                        OnlineLauncher.window.ShowQuestion(null, LanguageManager.FetchText("Misc_ExitProgramAndGoOnline")?.GetKey(), OnlineLauncher.OnExitPromptResult);
                    }
                    else
                    {
                        OnlineLauncher.window.ShowQuestion(null, "Exit Program and Go Online ?", OnlineLauncher.OnExitPromptResult);
                    }
                    // Returning here leaves the stored state in place for the callback, which then
                    // opens the URL or calls Reset.
                    return;
                }
                else
                {
                    if (exitPromptOrNull != null)
                    {
                        OnlineLauncher.window.ShowQuestion(null, exitPromptOrNull, OnlineLauncher.OnGoOnlinePromptResult);
                    }
                    else if (LanguageManager.HasToken("Misc_GoOnline"))
                    {
                        OnlineLauncher.window.ShowQuestion(null, LanguageManager.FetchText("Misc_GoOnline")?.GetKey(), OnlineLauncher.OnGoOnlinePromptResult);
                    }
                    else
                    {
                        OnlineLauncher.window.ShowQuestion(null, "Go Online ?", OnlineLauncher.OnGoOnlinePromptResult);
                    }
                    return;
                }
            }
            // Without a question, the quit path runs whenever exit is wanted, even if no window is
            // stored.
            if (autoExit)
            {
                OnExitPromptResult(MessageWindowManager.PopupResult.Confirmed);                   // Because perhaps they forgot to press OK. This function is only called if they did actually press OK.
                return;
            }
            else
            {
                OpenBrowser();
            }
            return;
        }

        /// <summary>
        /// On confirmation with a stored program, asks DesktopHelper to quit with code 0 and opens
        /// targetUrl from the quit callback. The program field is cleared right after the quit
        /// request, while window and targetUrl stay until OpenUrl resets them. Declining calls
        /// Reset, and with no program the browser opens without quitting.
        /// </summary>
        private static void OnExitPromptResult(MessageWindowManager.PopupResult x)
        {
            // Quit now.
            if (x != MessageWindowManager.PopupResult.Confirmed)
            {
                Reset();
                return;
            }
            if (OnlineLauncher.program != null)
            {
                DesktopHelper.QuitGame(OnlineLauncher.program, 0, new DesktopHelper.ExitCallback(delegate    // Without closure or needing static
                {
                    OnlineLauncher.OpenStoredUrl();
                }));

                OnlineLauncher.program = null;
                return;
            }
            // No game object ?
            OpenBrowser();
        }

        /// <summary>
        /// On confirmation, toggles full screen when the program's ViewportManager exists and
        /// needsRefresh is false, then opens the URL; declining clears all stored state.
        /// </summary>
        private static void OnGoOnlinePromptResult(MessageWindowManager.PopupResult x)
        {
            if (x != MessageWindowManager.PopupResult.Confirmed)
            {
                Reset();
                return;
            }
            if (OnlineLauncher.program != null && OnlineLauncher.program.ViewportManager != null && OnlineLauncher.program.ViewportManager.needsRefresh == false)
            {
                OnlineLauncher.program.ToggleFullScreen();
            }
            OpenBrowser();
        }

        /// <summary>
        /// Shows a busy message only when the stored window is open and not already showing a
        /// popup, then hands targetUrl to OpenUrl, which resets the launcher.
        /// </summary>
        private static void OpenBrowser()
        {
            if (window != null && window.IsOpen() && !window.IsPopupOn())
            {
                window.ShowBusy(null, "Opening browser...");
            }
            OpenUrl(OnlineLauncher.targetUrl);
        }

        /// <summary>
        /// Opens targetUrl without touching the window; the quit callback uses this path.
        /// </summary>
        private static void OpenStoredUrl()
        {
            OpenUrl(OnlineLauncher.targetUrl);
        }

        // Must be on the main thread.
        public static void OpenUrl(string url)
        {
            if (StringExtensions.IsNullOrEmpty(url))
            {
                Log2.Error("No url");
                return;
            }

            try
            {
                NSUrl nsUrl = new NSUrl(url);
                NSWorkspace.SharedWorkspace.OpenUrl(nsUrl);
            }
            catch (Exception x)
            {
                Log2.LogException(x, null);
            }
            // Reset runs whether or not the open succeeded, so program, window and URL are cleared
            // after each attempt, including direct calls from outside the launcher.
            OnlineLauncher.Reset();
        }

        /// <summary>
        /// Clears all three static fields, which ends a launch.
        /// </summary>
        private static void Reset()
        {
            program = null;
            window = null;
            targetUrl = null;
        }
    } // OnlineLauncher

    /// <summary>
    /// Holds per-product state for the set of ids given at construction; the string-based members
    /// look the id up and then pass the index to the index-based members, which return false or
    /// null for unknown ids.
    /// </summary>
    public class ProductStore // Purchase management.
    {
        /// <summary>
        /// One configured product: its id and consumable flag come from the constructor,
        /// MarkAvailable sets availability, isPurchasing runs from BeginPurchase to
        /// CompletePurchase, and SetPurchaseStatus writes the outcome flags and message. A new
        /// purchase does not clear the outcome flags; only ResetAll does.
        /// </summary>
        public class ProductEntry // Product management.
        {
            public string productId;
            public bool isConsumable;

            public bool isAvailable;
            public bool isPurchasing;

            public bool isSuccessful;
            public bool isCancelled;

            public bool hasError;
            public bool isCompleted;

            /// <summary>
            /// Last status passed to SetPurchaseStatus, including Pending; ResetAll sets it back to
            /// None.
            /// </summary>
            public ProductStore.PurchaseStatus status;
            public string message;
        }

        public delegate void ProductsHandler(ProductStore store);
        public delegate void UrlHandler(string url);
        public delegate void PurchaseHandler(ProductStore store);
        public delegate void PurchaseResultHandler(bool success, string message);

        /// <summary>
        /// SetPurchaseStatus has no case for None, so None takes the default branch, logs an
        /// unknown status and marks any active purchase as failed.
        /// </summary>
        public enum PurchaseStatus
        {
            None = 0,
            Pending = 1,
            Successful = 2,
            Completed = 3,
            Cancelled = 4,
            ErrorOccurred = 5,
            NotAllowed = 6,
            Failed = 7
        }

        private AppGame program;
        private ProductStore.ProductEntry[] products;

        private ProductStore.ProductsHandler productsHandler;
        private ProductStore.PurchaseHandler purchaseHandler;

        private ProductStore.UrlHandler urlHandler;

        private ProductStore.PurchaseResultHandler purchaseResultHandler;

        /// <summary>
        /// Together with guardValue2, the constructor sets it to a fixed value and the finalizer
        /// sets it to -1; IsConfigured treats any other value as a broken instance.
        /// </summary>
        private int guardValue;
        private int guardValue2;

        private bool isGettingProducts;
        /// <summary>
        /// Product-fetch result: 0 not fetched yet, 1 fetched, -1 failed or timed out; IsConfigured
        /// rejects values outside -1..1.
        /// </summary>
        private sbyte productsState;

        /// <summary>
        /// Allows one restart when the platform reports a different number of products than were
        /// configured.
        /// </summary>
        private bool hasRetriedGettingProducts;
        /// <summary>
        /// While isGettingProducts is set, CheckGetProductsTimeout ends the fetch once the current
        /// time reaches this moment.
        /// </summary>
        private System.DateTime getProductsDeadline;

        /// <summary>
        /// Id of the product from the last successful BeginPurchase; CompletePurchase does not
        /// clear it, only ResetAll, ClearOngoing and the next BeginPurchase call do.
        /// </summary>
        private string ongoingPurchaseId;
        /// <summary>
        /// Message from the last CompletePendingResult call.
        /// </summary>
        private string lastPurchaseMessage;

        // 96 is 2^5 + 64
        private const int GuardValue = 96;
        private const double GetProductsTimeoutSeconds = 30.0; // Time out after waiting this amount of secondsonds for getting products.

        /// <summary>
        /// Returns 0 and reports missing setup when the array is null, so each loop bounded by
        /// ProductCount runs zero times instead of failing.
        /// </summary>
        public int ProductCount()
        {

            if (products == null)
            {
                Log2.ReportNotSetup(null);
                return 0;
            }
            return products.Length;
        }

        /// <summary>
        /// The string-based accessors from here down pass alertError true, so an unknown id logs an
        /// error, and the index overloads then return false or null for index -1.
        /// </summary>
        public bool IsAvailable(string productId)
        {
            return this.IsAvailable(this.FindProductIndex(productId, true));
        }


        /// <summary>
        /// Calls GetProductReceipt, which returns null for every product after logging that
        /// receipts are not implemented.
        /// </summary>
        public string GetProductMessage(string productId)
        {
            return this.GetProductReceipt(this.FindProductIndex(productId, true));
        }


        /// <summary>
        /// Passes a null handler, so it replaces any completion handler from an earlier index-based
        /// call, and no handler runs when this purchase completes.
        /// </summary>
        public bool BeginPurchase(string productId)
        {
            return this.BeginPurchase(this.FindProductIndex(productId, true), null);
        }

        public bool IsSuccessful(string productId)
        {
            return IsSuccessfulAt(this.FindProductIndex(productId, true));

        }

        public bool IsCancelled(string productId)
        {
            return IsCancelledAt(this.FindProductIndex(productId, true));
        }
        public bool HasError(string productId)
        {
            return HasErrorAt(this.FindProductIndex(productId, true));

        }

        /// <summary>
        /// Calls the index overload of IsCompleted, where its sibling methods use the ...At
        /// methods.
        /// </summary>
        public bool IsCompleted(string productId)
        {
            return IsCompleted(this.FindProductIndex(productId, true));
        }

        public string GetMessage(string productId)
        {
            return GetMessageAt(this.FindProductIndex(productId, true));
        }

        public string GetOngoingPurchaseId() // Current product.
        {
            return this.ongoingPurchaseId;
        }

        public string GetLastPurchaseMessage() // Last error from completeCallback.
        {
            return this.lastPurchaseMessage;
        }

        /// <summary>
        /// Logs that the feature is not implemented and reports false.
        /// </summary>
        public static bool Unsupported()
        {
            Log2.ReportNotImplemented(null);
            return false;
        }

        // Init protceting products - device requests names of products.
        public ProductStore(AppGame p, int numProducts, string[] productIds, bool[] consumables, ProductStore.UrlHandler error)
        {
            // Program.
            program = p;

            // Names of products.
            Log2.Assert((numProducts > 0), "No products.");
            Log2.Assert(productIds != null, "No product ids.");
            Log2.Assert(consumables != null, "No consumables.");
            Log2.Assert(productIds.Length == numProducts, "Bad number of product IDs.");
            Log2.Assert(consumables.Length == numProducts, "Bad number of consumables.");

            // Entries are created in one loop and filled in the second; the count comes from
            // numProducts, so the id and consumable arrays must each have exactly that many items.
            products = new ProductStore.ProductEntry[numProducts];
            for (int i = 0; i < numProducts; i++)
            {
                Log2.Assert(StringExtensions.IsNotNullOrEmpty(productIds[i]), "Product id " + i.ToString() + " is empty.");

                products[i] = new ProductStore.ProductEntry();
            }

            productsHandler = null;
            purchaseHandler = null;

            urlHandler = error;
            purchaseResultHandler = null;

            lastPurchaseMessage = null;

            for (int i = 0; i < numProducts; i++)
            {
                ProductStore.ProductEntry pd = products[i];

                Log2.Assert((StringExtensions.IsNotNullOrEmpty(productIds[i])), "Bad product id :" + i.ToString());

                pd.productId = productIds[i];

                pd.isConsumable = consumables[i];
                if (pd.isConsumable == false)
                {
                    Log2.NoteWarning("Non-Consumable not tested fully.");
                }

                pd.message = null;
            }

            isGettingProducts = false;
            // Fetch and purchase state start empty: no fetch running, productsState 0, no retry
            // used, no deadline and no ongoing purchase.
            productsState = 0;

            hasRetriedGettingProducts = false;

            getProductsDeadline = System.DateTime.MinValue;

            ongoingPurchaseId = null;

            // IsConfigured checks these values; the finalizer overwrites both with -1.
            guardValue = GuardValue;
            guardValue2 = 97;
        }

        // Uninit protceting products.
        ~ProductStore()
        {
            // The finalizer clears the ongoing id, sets the guards to -1 so IsConfigured fails,
            // drops each entry's id and message, and swaps in an empty array so ProductCount then
            // returns 0.
            this.ClearOngoing();

            guardValue = -1;
            guardValue2 = -1;

            for (int i = 0; i < this.ProductCount(); i++)
            {
                ProductStore.ProductEntry pd = products[i];
                pd.message = null;
                pd.productId = null;
            }

            products = new ProductStore.ProductEntry[0];

            ongoingPurchaseId = null;
        }

        public bool Unavailable()
        {
            Log2.ReportNotImplemented(null);
            return false;
        }

        public bool IsConfigured()
        {
            // True only when both guards hold their constructor values, the products array exists
            // and is not empty, and productsState lies in -1..1; otherwise it logs and returns
            // false.
            if (guardValue != GuardValue || guardValue2 != 97 || products == null || products.Length == 0 || productsState < -1 || productsState > 1)
            {
                Log2.Error("Class not ok.");
                return false;
            }
            return true;
        }

        // This has to be called every so often before calling the other methods.
        public bool StartGettingProducts(ProductStore.ProductsHandler complete = null) // complete is called after the products have been set.
        {
            // A running fetch, or a finished one (productsState 1 or -1), makes the call log and
            // return true without restarting; only productsState 0 with nothing running goes
            // further.
            if (isGettingProducts)
            {
                // Get it only once.
                // Or stop a getProducts that is not timed out.
                Log2.Error("Already getting products.");
                return true;
            }
            if (productsState != 0)
            {
                Log2.Error("Already got products.");
                return true;
            }
            // The handler is stored, then the call logs that fetching is not implemented and
            // returns false without setting isGettingProducts.
            productsHandler = complete;
            Log2.ReportNotImplemented(null);
            return false;
        }

        // Called repeatly to check if getting products timed out.
        public bool CheckGetProductsTimeout()
        {
            // Returns true when a fetch has just timed out or is still running, and false when no
            // fetch is running. A timeout resets the deadline and finishes the fetch with a count
            // of 0, which sets productsState to -1 and calls the stored handler.
            if (isGettingProducts && global::System.DateTime.Now >= getProductsDeadline)
            {
                Log2.Error("Timeout getting products.");
                getProductsDeadline = global::System.DateTime.MinValue;
                this.FinishGettingProducts(0); // Will call complete.
                return true;
            }
            return isGettingProducts;
        }


        public bool MarkAvailable(string productId)
        {
            // An unknown id logs and returns false; a known id gets isAvailable set, and ResetAll
            // does not clear it.
            int num = this.FindProductIndex(productId, true);
            if (num < 0)
            {
                return false;
            }
            products[num].isAvailable = true;
            return true;
        }

        /// <summary>
        /// Records the outcome of a fetch in which the platform reported iapProducts products, and
        /// calls the stored handler once that outcome is final; if no fetch is running it only
        /// logs.
        /// </summary>
        public void FinishGettingProducts(int iapProducts)
        {
            if (isGettingProducts == false)
            {
                Log2.Error("Not getting products");
                return;
            }

            if (products == null)
            {
                Log2.ReportNotSetup(null);
                return;
            }

            // Example with 3 configured products: a first report of 2 sets
            // hasRetriedGettingProducts, resets the fetch state and restarts it without calling
            // the handler; a second report of 2 only warns and counts as success, and a report of
            // 3 succeeds at once.
            if (iapProducts > 0)
            {
                if (iapProducts != this.ProductCount())
                {
                    Log2.NoteWarning("Warning: Got " + iapProducts.ToString() + " product(s) not " + this.ProductCount().ToString() + ".");

                    // Don't notify end.

                    if (hasRetriedGettingProducts == false)
                    {
                        // Try to use the right amount.
                        hasRetriedGettingProducts = true;

                        isGettingProducts = false;
                        productsState = 0;
                        this.StartGettingProducts(productsHandler);
                        return;
                    }
                }

                // Mark success.
                productsState = 1;
            }
            else
            {
                // A count of zero or less, including the timeout path, marks the fetch as failed.
                productsState = -1;
                Log2.Error("No products.");
            }

            // isGettingProducts is cleared before the handler runs, so a handler that calls
            // IsProductsReady sees the final state.
            isGettingProducts = false;

            // Call notify end.
            if (null != productsHandler)
            {
                this.productsHandler(this);
            }
        }

        // Method called by an event handler.
        public bool SetPurchaseStatus(string productId, ProductStore.PurchaseStatus status, string error = null)
        {
            // Get a reference to the product data structure.
            ProductStore.ProductEntry pd = GetProductEntry(this.FindProductIndex(productId, true));
            // An unknown id returns false and changes nothing; each known id gets its status
            // stored, even when no purchase is active for it.
            if (pd == null)
            {
                return false;
            }

            // Save the status.
            pd.status = status;

            // Pending only records the status. Every other status sets a message and, when the
            // product is purchasing, sets one outcome flag and calls CompletePurchase, which ends
            // the purchase and runs the purchase handler. Successful and Cancelled also log when
            // no purchase is active, while Completed, ErrorOccurred, NotAllowed and Failed stay
            // silent.
            switch (status)
            {
                case ProductStore.PurchaseStatus.Pending:
                    return true;

                case ProductStore.PurchaseStatus.Successful:
                    pd.message = "The purchase was successful.";

                    if (pd.isPurchasing)
                    {
                        pd.isSuccessful = true;
                        this.CompletePurchase(pd);
                    }
                    else
                    {
                        Log2.Error("Product " + productId + " is not purchasing [" + status.ToString() + "].");
                    }
                    break;

                case ProductStore.PurchaseStatus.Cancelled:
                    pd.message = "The purchase was cancelled.";

                    if (pd.isPurchasing)
                    {
                        pd.isCancelled = true;
                        this.CompletePurchase(pd);
                    }
                    else
                    {
                        Log2.Error("Product " + productId + " is not purchasing [" + status.ToString() + "].");
                    }
                    break;

                case ProductStore.PurchaseStatus.Completed:
                    pd.message = "The purchase was completed.";

                    // Explicit remains until acted upon; restore uses another method.
                    pd.isCompleted = true;

                    // For an active purchase, Completed counts as success, the same as Successful.
                    if (pd.isPurchasing)
                    {
                        pd.isSuccessful = true;
                        this.CompletePurchase(pd);
                    }
                    break;

                case ProductStore.PurchaseStatus.ErrorOccurred:
                    pd.message = "An unknown error occurred.";

                    if (pd.isPurchasing)
                    {
                        pd.hasError = true;
                        this.CompletePurchase(pd);
                    }
                    break;

                case ProductStore.PurchaseStatus.NotAllowed:
                    pd.message = "You cannot make payments.";

                    if (pd.isPurchasing)
                    {
                        pd.hasError = true;
                        this.CompletePurchase(pd);
                    }
                    break;

                case ProductStore.PurchaseStatus.Failed:
                    // Failed uses the caller's error text, for example "Card declined", and falls
                    // back to a fixed message when that text is null or empty.
                    if (StringExtensions.IsNotNullOrEmpty(error))
                    {
                        pd.message = error;
                    }
                    else
                    {
                        pd.message = "The purchase was not successful.";
                    }

                    if (pd.isPurchasing)
                    {
                        pd.hasError = true;
                        this.CompletePurchase(pd);
                    }
                    break;

                default:
                    Log2.Error("Unknown status " + status.ToString() + ".");

                    pd.message = "An unexpected error occurred: " + status.ToString();
                    if (pd.isPurchasing)
                    {
                        pd.hasError = true;
                        this.CompletePurchase(pd);
                    }
                    break;
            }

            return true;
        }

        public bool HandleUrl(string error)
        {
            // A non-empty string goes to the url handler given to the constructor. Without that
            // handler, the call passes the string nowhere and returns true if a purchase handler
            // is stored, false otherwise.
            if (error == null || StringExtensions.IsNullOrEmpty(error))
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            if (urlHandler == null)
            {
                if (purchaseHandler == null)
                {
                    Log2.Error("No callbacks setup.");
                    return false;
                }
                return true;
            }

            urlHandler(error);
            return true;
        }

        // This has to be called every so often after calling getProducts.
        // True completed, false if not completed.
        public bool IsProductsReady()
        {

            // True only after a fetch has finished with productsState 1; a running fetch or one
            // never started (both logged), or a failed fetch, gives false.
            if (isGettingProducts)
            {
                Log2.Error("Still getting products");
                return false;
            }

            if (productsState == 0)
            {
                Log2.Error("Did not start getting products");
                return false;
            }

            if (productsState < 0)
            {
                return false;
            }

            return true;
        }

        // Result: available, or false if unknown.
        public bool IsAvailable(int product)
        {
            // Out-of-range indexes and entries without an id log through GetProductEntry and give
            // false.
            ProductStore.ProductEntry pd = GetProductEntry(product);
            if (pd == null)
            {
                return false;
            }

            return pd.isAvailable;
        }

        // Result: getProductId(), or null if unknown.
        public string GetProductId(int product)
        {
            ProductStore.ProductEntry pd = GetProductEntry(product);
            if (pd == null)
            {
                return null;
            }

            return pd.productId;
        }

        // Null if not known.
        public string GetProductReceipt(int product)
        {
            // Receipt, signature and extra work the same way: each checks the index, then logs
            // that it is not implemented and returns null.
            if (GetProductEntry(product) == null)
            {
                return null;
            }

            Log2.ReportNotImplemented(null);

            return null;
        }

        // Null if not known.
        public string GetProductSignature(int product)
        {
            if (GetProductEntry(product) == null)
            {
                return null;
            }

            Log2.ReportNotImplemented(null);
            return null;
        }


        public string GetProductExtra(int product)
        {
            if (GetProductEntry(product) == null)
            {
                return null;
            }

            Log2.ReportNotImplemented(null);
            return null;
        }

        public bool SetResultCallback(ProductStore.PurchaseResultHandler pvc)
        {
            // The handler passed in is not stored, so purchaseResultHandler stays as it was and
            // the call reports false.
            Log2.ReportNotImplemented(null);
            return false;
        }

        public bool HasResultCallback()
        {
            if (purchaseResultHandler != null)
            {
                return true;
            }
            return false;
        }

        public void CompletePendingResult(bool success, string msg)
        {
            // One-shot delivery: the handler is copied and the field cleared before the call, so a
            // handler that registers a new one keeps it, and a second call with no new handler
            // only logs. The message is kept for GetLastPurchaseMessage.
            if (purchaseResultHandler == null)
            {
                Log2.Error("No callbacks setup.");
                return;
            }

            ProductStore.PurchaseResultHandler tmp = purchaseResultHandler;
            purchaseResultHandler = null;

            lastPurchaseMessage = msg;

            if (tmp == null)
            {
                return;
            }
            tmp(success, msg);
        }

        // Result: The ongoing  productId, or null if nothing is ongoing.
        public string GetPurchaseIdInProgress(bool alertError)
        {
            // Returns the first entry in index order with isPurchasing set; BeginPurchase keeps at
            // most one such entry at a time.
            for (int i = 0; i < this.ProductCount(); i++)
            {
                ProductStore.ProductEntry entry = this.products[i];
                if (entry.isPurchasing)
                {
                    return entry.productId;
                }
            }
            if (alertError)
            {
                Log2.Error("No purchase ongoing.");
            }
            return null;
        }

        // Complete called after the purchase is completed or acknowledged - ungranted if on error.
        public bool BeginPurchase(int product, ProductStore.PurchaseHandler complete = null)
        {
            // The handler and the cleared ongoing id are set before the checks, so even a rejected
            // call replaces the earlier handler and leaves no ongoing id.
            purchaseHandler = complete;

            ongoingPurchaseId = null;

            if (product < 0 || product >= this.ProductCount())
            {
                Log2.ReportIncorrectParameters(null);
                return false;
            }

            // Only one purchase may be active: another BeginPurchase, for the same or a different
            // product, is refused until CompletePurchase or ResetAll clears isPurchasing.
            if (this.GetPurchaseIdInProgress(false) != null)
            {
                Log2.Error("Already a purchase ongoing [" + (this.GetPurchaseIdInProgress(false)) + "] [" + product.ToString() + "].");
                return false;
            }

            ProductStore.ProductEntry pd = products[product];
            pd.isPurchasing = true;

            ongoingPurchaseId = pd.productId;

            return true;
        }

        /// <summary>
        /// Reports false on every call.
        /// </summary>
        public bool CheckPurchasesFinished()
        {
            return false;
        }

        public void CompletePurchase(ProductStore.ProductEntry pd)
        {
            // Ends the purchase for pd (a null pd is allowed) and calls the stored purchase
            // handler, which stays set for later completions.
            if (pd != null)
            {
                pd.isPurchasing = false;
            }
            if (purchaseHandler != null)
            {
                purchaseHandler(this);
            }
        }

        // Only call once complete.
        // Result: >= 0 index of product, or -1 if not known.
        public int FindProductIndex(string productId, bool alertError = true)
        {
            // Linear search by exact id: with ids "coins" and "gems", "gems" gives 1 and "gold"
            // gives -1, logged only when alertError is true. Null or empty ids log and return -1
            // whatever alertError is.
            if (productId == null || StringExtensions.IsNullOrEmpty(productId))
            {
                Log2.ReportIncorrectParameters(null);
                return -1;
            }

            for (int i = 0; i < this.ProductCount(); i++)
            {
                if (StringExtensions.EqualsNullSafe(this.products[i].productId, productId))
                {
                    return i;
                }
            }

            if (alertError)
            {
                // An error. Can happen if user presses back button.
                Log2.Error("Product [" + productId + "] not found");
            }
            return -1;
        }

        public ProductStore.ProductEntry GetProductEntry(int product)
        {
            // Check.
            if (product < 0 || product >= this.ProductCount())
            {
                Log2.Error("Bad product num " + product.ToString() + ".");
                return null;
            }

            ProductStore.ProductEntry pd = this.products[product];

            if (StringExtensions.IsNullOrEmpty(pd.productId))
            {
                Log2.Error("Product " + product.ToString() + " not setup.");
                return null;
            }
            return pd;
        }

        public bool IsSuccessfulAt(int product)
        {
            ProductStore.ProductEntry pd = GetProductEntry(product);
            if (pd == null)
            {
                return false;
            }

            return pd.isSuccessful;
        }

        public bool IsCancelledAt(int product)
        {
            ProductStore.ProductEntry pd = GetProductEntry(product);
            if (pd == null)
            {
                return false;
            }

            return pd.isCancelled;
        }

        public bool HasErrorAt(int product)
        {
            ProductStore.ProductEntry pd = GetProductEntry(product);
            if (pd == null)
            {
                return false;
            }

            return pd.hasError;
        }

        public bool IsCompleted(int product)
        {
            ProductStore.ProductEntry pd = GetProductEntry(product);
            if (pd == null)
            {
                return false;
            }

            return pd.isCompleted;
        }

        // Result: the error msg, or null if unknown.
        public string GetMessageAt(int product)
        {
            ProductStore.ProductEntry pd = GetProductEntry(product);
            if (pd == null)
            {
                return null;
            }

            return pd.message;
        }

        public void ResetAll()
        {
            // Clears the purchase flags and status on each entry, and the ongoing id, but keeps
            // the ids, consumable and availability flags, the messages and the fetch state.
            for (int product = 0; product < this.ProductCount(); product++)
            {
                ProductStore.ProductEntry pd = this.products[product];
                pd.isPurchasing = false;

                pd.isSuccessful = false;
                pd.isCancelled = false;

                pd.hasError = false;
                pd.isCompleted = false;

                pd.status = ProductStore.PurchaseStatus.None;
            }

            this.ongoingPurchaseId = null;
        }

        public void Cleanup()
        {
        }

        public void ClearOngoing()
        {
            // Clears only the ongoing id; isPurchasing flags stay set, so GetPurchaseIdInProgress
            // can still report a purchase. Cleanup then does nothing.
            this.ongoingPurchaseId = null;
            this.Cleanup();
        }
    } // ProductStore
} // App.Friends
