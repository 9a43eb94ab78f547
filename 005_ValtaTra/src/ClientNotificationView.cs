/*
 * Loads a message's URL into an embedded browser, and only once the page finishes loading does the
 * hidden form show itself with a fade-in, blink or no effect. Initialize applies the message's
 * size, position, border and timing on the UI thread, then Browser_DocumentCompleted shows the
 * form and starts the effect. When the effect ends, the display timer counts down displaySeconds,
 * after which the form fades out or at once raises CloseEvent; the form never closes itself.
 * Hovering pauses every timer at full opacity and leaving restarts the countdown, while a click
 * cancels it for good.
 */
namespace ValtaTra {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using LantaZo;

	/// <summary>
	/// A form used to display a notification window to ad or warn the user.
	/// </summary>
	public partial class ClientNotificationView: Form {
		#region Constants

		/// <summary>
		/// With OpacityTimer ticking every 50 ms, a fade from 0 to 1 takes about 40 ticks, roughly
		/// two seconds.
		/// </summary>
		private const Double FADING_STEP = 0.025;
		/// <summary>
		/// At the 200 ms BlinkTimer interval, ten ticks make about two seconds of blinking.
		/// </summary>
		private const Int32 MAX_BLINK_COUNT = 10;
		private const Int32 BORDER_SPACING = 5;
		/// <summary>
		/// Used by WndProc to swallow the system-menu close command, which Alt+F4 also sends.
		/// </summary>
		private const Int32 WM_SYSCOMMAND = 274; // 274 = WM_SYSCOMMAND
		private const Int32 SC_CLOSE = 61536; // 61536 = SC_CLOSE 
		private const Double MAX_OPACITY = 1.0;
		private const Double MIN_OPACITY = 0.0;

		#endregion

		#region Vars

		/// <summary>
		/// Set by InvokeInitialize and read by every initializer and most handlers.
		/// </summary>
		private ClientMessage _message;
		/// <summary>
		/// Never reset, so after a click StartDisplayTimer refuses to start and the form waits for
		/// CloseEvent's listener or another close path.
		/// </summary>
		private Boolean _notificationWasClicked;
		/// <summary>
		/// Chooses the direction of OpacityTimer_Tick: true fades in, false fades out.
		/// </summary>
		private Boolean _isFadeIn;
		private Int32 _blinkCount;

		#endregion

		#region Events

		/// <summary>
		/// An event to publish whenever this form needs to be closed.
		/// </summary>
		public event EventHandler CloseEvent;

		/// <summary>
		/// An event to publish whenever a page wants to navigate within the app via a link
		/// </summary>
		public event WebBrowserNavigatingEventHandler PrivaTixNavigationEvent;


		/// <summary>
		/// An event that gets triggered when an error occurs
		/// </summary>
		public event EventHandler<ErrorEventArgs> ErrorEvent;

		#endregion

		/// <summary>
		/// Constructor for the new notificaion view.
		/// </summary>
		public ClientNotificationView() {
			this.InitializeComponent();
			this.Browser.IsWebBrowserContextMenuEnabled = false;
		}

		/// <summary>
		/// Hide Icon in Alt-Tab
		/// https://blogs.msdn.microsoft.com/dsui_team/2014/05/13/tasky-the-hidden-icon-in-alttab/
		/// </summary>
		protected override CreateParams CreateParams {
			get {
				CreateParams cp = base.CreateParams;
				cp.ExStyle |= 0x80; // Turn on WS_EX_TOOLWINDOW
				return cp;
			}
		}

		/// <summary>
		/// A public method to kick off the customization of this form based on the given client message.
		/// </summary>
		/// <param name="message"></param>
		public void Initialize(ClientMessage message) {
			// BeginInvoke only posts the call, so from a worker thread this returns before the
			// settings are applied.
			if(this.InvokeRequired) {
				this.BeginInvoke(new MethodInvoker(() => this.InvokeInitialize(message)));
			} else {
				this.InvokeInitialize(message);
			}
		}

		#region Initializers
		private void InitFormBorderStyle() {
			// A null title removes the border; an empty one becomes a space because a form with
			// empty Text and no control box hides its title bar.
			if(this._message.title == null) {
				this.FormBorderStyle = FormBorderStyle.None;
			} else {
				this.FormBorderStyle = FormBorderStyle.FixedSingle;
				this.Text = (this._message.title == "") ? " " : this._message.title;
			}
		}

		private void InitOpacity() {
			// Blink and fade-in start invisible so the effect builds up from zero; other styles
			// keep the current opacity.
			switch(this._message.displayStyle) {
				case ClientMessageDisplayStyle.blink:
				case ClientMessageDisplayStyle.fadeIn: {
						this.Opacity = MIN_OPACITY;
						break;
					}
				case ClientMessageDisplayStyle.none: {
						this.Opacity = MAX_OPACITY;
						break;
					}
			}
		}

		private void InitWindowState() {
			this.WindowState = (this._message.windowPositioning == ClientMessageWindowPosition.maximized) ? FormWindowState.Maximized : FormWindowState.Normal;
		}

		private void InitSize() {
			// A maximized window ignores the message's size.
			if(this._message.windowPositioning != ClientMessageWindowPosition.maximized) {
				this.Height = this._message.windowHeight;
				this.Width = this._message.windowWidth;
			}
		}

		private void InitDisplayTimer() {
			// With zero or negative displaySeconds the designer's 2000 ms stays, but
			// StartDisplayTimer never starts it. Example: displaySeconds 5 gives 5000 ms.
			if(this._message.displaySeconds > 0) {
				this.DisplayTimer.Interval = this._message.displaySeconds * 1000;
			}
		}

		private void InitLocation() {
			// Center and maximized fall through; centering is done by StartPosition and
			// CenterToScreen.
			switch(this._message.windowPositioning) {
				case ClientMessageWindowPosition.absolute: {
						this.Location = new Point(this._message.windowX, this._message.windowY);
						break;
					}
				case ClientMessageWindowPosition.windowTray: {
						this.Location = this.GetWindowTrayLocation();
						break;
					}
				default:
					break;
			}
		}

		private void InitStartPosition() {
			// Manual is needed for the Location set by InitLocation to be kept.
			this.StartPosition = (this._message.windowPositioning == ClientMessageWindowPosition.center) ? FormStartPosition.CenterScreen : FormStartPosition.Manual;
		}

		private void InitBrowser() {
			this.Browser.DocumentCompleted += Browser_DocumentCompleted;
			this.Browser.Navigate(this._message.url);
		}
		/// <summary>
		/// InitBrowser comes first because navigation is asynchronous and completion shows the
		/// form; InitSize must precede InitLocation because the tray position uses Height and
		/// Width.
		/// </summary>
		private void InvokeInitialize(ClientMessage message) {
			this._message = message;
			this.InitBrowser();
			this.InitFormBorderStyle();
			this.InitWindowState();
			this.InitSize();
			this.InitLocation();
			this.InitStartPosition();
			this.InitOpacity();
			this.InitDisplayTimer();
		}
		#endregion


		#region Event Handlers

		private void Browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e) {
			this.Browser.Document.Click += Document_Click;
			this.Browser.Document.MouseLeave += Document_MouseLeave;
			this.Browser.Document.MouseOver += Document_MouseOver;

			// The form stays hidden until here, so a page that never completes never shows.
			this.Show();
			if(this._message.windowPositioning == ClientMessageWindowPosition.center) {
				this.CenterToScreen();
			}
			this.BringToFront();
			this.StartShowEffect();
		}

		private void Document_MouseOver(object sender, HtmlElementEventArgs e) {
			// A fade-out in progress is also stopped and reversed to full opacity; an interrupted
			// blink or fade-in does not resume, and leaving starts a fresh full-length countdown.
			if(this.OpacityTimer.Enabled) {
				this.OpacityTimer.Stop();
			}

			if(this.BlinkTimer.Enabled) {
				this.BlinkTimer.Stop();
			}

			if(this.DisplayTimer.Enabled) {
				this.DisplayTimer.Stop();
			}
			this.Opacity = MAX_OPACITY;
		}

		private void Document_MouseLeave(object sender, HtmlElementEventArgs e) {
			this.StartDisplayTimer();
		}

		private void Document_Click(object sender, HtmlElementEventArgs e) {
			this._notificationWasClicked = true;

			// Stops the countdown; StartDisplayTimer will not restart it.
			if(this.DisplayTimer.Enabled) {
				this.DisplayTimer.Stop();
			}
		}

		private void StartShowEffect() {
			switch(this._message.displayStyle) {
				case ClientMessageDisplayStyle.fadeIn: {
						this.StartFadeIn();
						break;
					}
				case ClientMessageDisplayStyle.blink: {
						this.StartBlink();
						break;
					}
				case ClientMessageDisplayStyle.none: {
						this.OnShowEffectEnd();
						break;
					}
			}
		}

		/// <summary>
		/// Links with the privatix scheme never load in the browser. TopMost is dropped so the
		/// window the handler brings up can appear above this one.
		/// </summary>
		private void Browser_Navigating(object sender, WebBrowserNavigatingEventArgs e) {
			if(e.Url.Scheme == "privatix") {
				this.TopMost = false;
				e.Cancel = true; // stop the browser from trying to read the url
				// The handler receives the already-cancelled args on a worker thread, so UI work
				// must be marshalled; an exception it throws comes back through RunWorkerCompleted
				// as ErrorEvent.
				WebBrowserNavigatingEventHandler eventHandler = this.PrivaTixNavigationEvent;
				if(eventHandler != null) {
					// call the delegate on a different thread, in case the callback blocks
					var bw = new BackgroundWorker();
					bw.DoWork += (o, ea) => eventHandler(this, e);
					bw.RunWorkerCompleted += (o, ea) => {
						if(ea.Error != null) {
							var handle = this.ErrorEvent;
							if(handle != null) {
								handle(this, new ErrorEventArgs(ea.Error));
							}
						}
					};
					bw.RunWorkerAsync();
				}
			}
		}

		private void OpacityTimer_Tick(object sender, EventArgs e) {
			// Fade-in example: from 0, adding 0.025 per tick reaches 1 after about 40 ticks, then
			// OnShowEffectEnd starts the countdown; fade-out ends by raising CloseEvent.
			if(this._isFadeIn) {
				if(this.Opacity >= MAX_OPACITY) {
					this.OpacityTimer.Stop();
					this.OnShowEffectEnd();
				} else {
					this.Opacity += FADING_STEP;
				}
			} else {
				if(this.Opacity <= MIN_OPACITY) {
					this.OpacityTimer.Stop();
					this.OnCloseEffectEnd();
				} else {
					this.Opacity -= FADING_STEP;
				}
			}
		}

		private void DisplayTimer_Tick(object sender, EventArgs e) {
			// Stopped first so the timer acts once.
			this.DisplayTimer.Stop();
			this.StartClosing();
		}

		private void StartClosing() {
			// Only the styles that faded in fade out; none raises CloseEvent immediately.
			switch(this._message.displayStyle) {
				case ClientMessageDisplayStyle.fadeIn:
				case ClientMessageDisplayStyle.blink: {
						this.StartFadeOut();
						break;
					}
				case ClientMessageDisplayStyle.none: {
						this.OnCloseEffectEnd();
						break;
					}
			}
		}

		private void StartBlink() {
			this._blinkCount = 0;
			this.BlinkTimer.Start();
		}

		private void StartFadeIn() {
			this._isFadeIn = true;
			this.OpacityTimer.Start();
		}

		private void StartFadeOut() {
			this._isFadeIn = false;
			this.OpacityTimer.Start();
		}

		private void BlinkTimer_Tick(object sender, EventArgs e) {
			// From opacity 0, ticks one to nine toggle opacity, ending at 1; the tenth tick stops.
			if(this._blinkCount == (MAX_BLINK_COUNT - 1)) { // turn off the blinking, and show forever
				this.BlinkTimer.Stop();
				this.Opacity = MAX_OPACITY;
				this.OnShowEffectEnd();
			} else {
				this._blinkCount++;
				this.Opacity = (this.Opacity == MAX_OPACITY) ? MIN_OPACITY : MAX_OPACITY;
			}
		}
		#endregion

		#region Calculators

		private Point GetWindowTrayLocation() {
			// A nonzero working-area origin means the taskbar is on that side, so the form hugs
			// that edge; otherwise it goes to the far edge. Example: working area 1040 high at Y=0
			// and form height 266 give y = 1040 - 266 - 5 = 769.
			Int32 y = (SystemInformation.WorkingArea.Y != 0) ? SystemInformation.WorkingArea.Y + BORDER_SPACING : SystemInformation.WorkingArea.Height - this.Height - BORDER_SPACING;
			Int32 x = (SystemInformation.WorkingArea.X != 0) ? SystemInformation.WorkingArea.X + BORDER_SPACING : SystemInformation.WorkingArea.Width - this.Width - BORDER_SPACING;
			return new Point(x, y);
		}
		#endregion

		#region Method helpers
		private void OnCloseEffectEnd() {
			// Only notifies; the listener must close or dispose the form.
			EventHandler handler = this.CloseEvent;
			handler?.Invoke(this, EventArgs.Empty);
		}

		private void OnShowEffectEnd() {
			// TopMost holds only during the show effect.
			this.TopMost = false;
			this.StartDisplayTimer();
		}

		private void StartDisplayTimer() {
			// Skipped when already running, when displaySeconds is not positive, or after a click.
			if(!this.DisplayTimer.Enabled && this._message.displaySeconds > 0 && !this._notificationWasClicked) {
				this.DisplayTimer.Start();
			}
		}

		#endregion

		/// <summary>
		/// Goes into the window process method and blocks certin commands from the user.
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc(ref Message m) {
			if(m.Msg == WM_SYSCOMMAND) {
				// The low four bits of wParam are system-reserved, so they are masked off before
				// comparing.
				if((m.WParam.ToInt32() & 0xFFF0) == SC_CLOSE) {
					return;
				}
			}
			base.WndProc(ref m);
		}
	}
}
