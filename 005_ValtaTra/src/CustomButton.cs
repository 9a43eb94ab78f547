/*
 * Draws a Windows Forms button entirely from four embedded images, one each for the resting,
 * disabled, highlighted and pressed states. Each string property takes a resource file name and
 * loads that image at once. If the load fails, the property keeps its previous name, or the
 * default name when none has loaded yet. The constructor assigns the four defaults through those
 * properties, then applies flat, transparent styling. The focus, mouse and Enabled overrides then
 * choose which loaded image becomes BackgroundImage, and the disabled image takes precedence
 * whenever the button is disabled.
 */
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System;

namespace ValtaTra
{
    public class CustomButton : System.Windows.Forms.Button
    {
        #region Members

        /// <summary>
        /// Default resource file names, used by the constructor and as the fallback when the first
        /// assignment to a state's property fails to load.
        /// </summary>
        private static readonly string defaultEnabledButtonImgName = "Button-Default-Enabled.png";
        private static readonly string defaultDisabledButtonImgName = "Button-Default-Disabled.png";
        private static readonly string defaultHighlightedButtonImgName = "Button-Default-Highlighted.png";
        private static readonly string defaultPressedButtonImgName = "Button-Default-Pressed.png";

        /// <summary>
        /// Current file name per state; it stays empty until the first successful or fallback load,
        /// which is how each setter tells a first load from a later one.
        /// </summary>
        private string enabledButtonImgName = string.Empty;
        private string disabledButtonImgName = string.Empty;
        private string highlightedButtonImgName = string.Empty;
        private string pressedButtonImgName = string.Empty;

        /// <summary>
        /// Loaded image per state; AdjustBackgroundImage copies one of these into BackgroundImage.
        /// </summary>
        private Image enabledButtonImg = null;
        private Image disabledButtonImg = null;
        private Image highlightedButtonImg = null;
        private Image pressedButtonImg = null;

        #endregion

        #region Properties

        public string ImageEnabled
        {
            get
            {
                return this.enabledButtonImgName;
            }
            set
            {
                // The name is stored only after the load succeeds, so a name that fails to load is
                // never kept.
                try
                {
                    this.enabledButtonImg = GetImageFromResources(value);
                    this.enabledButtonImgName = value;
                }
                catch
                {
                    // An empty name means no image has loaded yet for this state, so the default
                    // file is used; otherwise the previous name is reloaded. If this load also
                    // throws, the exception leaves the setter.
                    if (string.IsNullOrEmpty(this.enabledButtonImgName))
                    {
                        this.enabledButtonImgName = defaultEnabledButtonImgName;
                    }
                    this.enabledButtonImg = GetImageFromResources(this.enabledButtonImgName);
                }

                // Refreshes at once so a new enabled or disabled image shows without waiting for
                // an event; setting the highlighted or pressed image also puts the button back on
                // its resting image.
                AdjustBackgroundImage();
            }
        }

        public string ImageDisabled
        {
            get
            {
                return this.disabledButtonImgName;
            }
            set
            {
                try
                {
                    this.disabledButtonImg = GetImageFromResources(value);
                    this.disabledButtonImgName = value;
                }
                catch
                {
                    if (string.IsNullOrEmpty(this.disabledButtonImgName))
                    {
                        this.disabledButtonImgName = defaultDisabledButtonImgName;
                    }
                    this.disabledButtonImg = GetImageFromResources(this.disabledButtonImgName);
                }

                AdjustBackgroundImage();
            }
        }

        public string ImageHighlighted
        {
            get
            {
                return this.highlightedButtonImgName;
            }
            set
            {
                try
                {
                    this.highlightedButtonImg = GetImageFromResources(value);
                    this.highlightedButtonImgName = value;
                }
                catch
                {
                    if (string.IsNullOrEmpty(this.highlightedButtonImgName))
                    {
                        this.highlightedButtonImgName = defaultHighlightedButtonImgName;
                    }
                    this.highlightedButtonImg = GetImageFromResources(this.highlightedButtonImgName);
                }

                AdjustBackgroundImage();
            }
        }

        public string ImagePressed
        {
            get
            {
                return this.pressedButtonImgName;
            }
            set
            {
                try
                {
                    this.pressedButtonImg = GetImageFromResources(value);
                    this.pressedButtonImgName = value;
                }
                catch
                {
                    if (string.IsNullOrEmpty(this.pressedButtonImgName))
                    {
                        this.pressedButtonImgName = defaultPressedButtonImgName;
                    }
                    this.pressedButtonImg = GetImageFromResources(this.pressedButtonImgName);
                }

                AdjustBackgroundImage();
            }
        }

        #endregion

        #region Methods

        private System.ComponentModel.IContainer components;

        public CustomButton()
        {
            InitializeComponent();

            // Going through the setters loads each default image; the names start empty, so a
            // missing default resource makes the fallback retry the same file and throw out of the
            // constructor.
            this.ImageEnabled = defaultEnabledButtonImgName;
            this.ImageDisabled = defaultDisabledButtonImgName;
            this.ImageHighlighted = defaultHighlightedButtonImgName;
            this.ImagePressed = defaultPressedButtonImgName;

            // Flat style with no border and transparent back, hover and press colors leaves the
            // background image as the only visual for each state; Stretch scales it to the
            // button's size.
            this.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.FlatAppearance.BorderSize = 0;
            this.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.BackColor = Color.Transparent;
            this.BackgroundImageLayout = ImageLayout.Stretch;

            AdjustBackgroundImage();
        }

        #region Helper Methods

        /// <summary>
        /// Images must be embedded resources named ValtaTra.CustomButtonSkins. plus the file name; a
        /// missing one yields a null stream and the load throws.
        /// </summary>
        private Image GetImageFromResources(string imageName)
        {
            // The resource stream is handed to Image.FromStream and not closed here, as GDI+ reads
            // from it for as long as the image is used.
            return Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ValtaTra.CustomButtonSkins." + imageName));
        }

        /// <summary>
        /// Shows the resting image: the enabled image, or the disabled one when the button is
        /// disabled.
        /// </summary>
        private void AdjustBackgroundImage()
        {
            AdjustBackgroundImage(enabledButtonImg);
        }

        /// <summary>
        /// Every state change passes through here, so while Enabled is false the disabled image
        /// wins over any highlighted or pressed image passed in; e.g. OnMouseDown on a disabled
        /// button still shows the disabled image.
        /// </summary>
        private void AdjustBackgroundImage(Image enabledImage)
        {
            this.BackgroundImage = this.Enabled ? enabledImage : disabledButtonImg;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Toggling Enabled swaps between the enabled and disabled images.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);

            AdjustBackgroundImage();
        }

        /// <summary>
        /// Keyboard focus and mouse hover both show the highlighted image.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);

            AdjustBackgroundImage(this.highlightedButtonImg);
        }

        /// <summary>
        /// Losing focus returns to the resting image even if the pointer is still over the button.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);

            AdjustBackgroundImage();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            AdjustBackgroundImage(this.highlightedButtonImg);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            AdjustBackgroundImage();
        }

        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs mevent)
        {
            base.OnMouseDown(mevent);

            AdjustBackgroundImage(this.pressedButtonImg);
        }

        /// <summary>
        /// Release shows the enabled image, not the highlighted one, even while the pointer stays
        /// over the button, until the next MouseEnter or Enter.
        /// </summary>
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs mevent)
        {
            base.OnMouseUp(mevent);

            AdjustBackgroundImage();
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is the empty Container made in InitializeComponent, and it is disposed
            // only on explicit disposal, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
