using System;
using System.CodeDom.Compiler;
using Foundation;
using UIKit;


namespace WorkOrder.iOS.TableCell
{
    [Register("DirectoryTableViewCell")]
    public partial class DirectoryTableViewCell : UITableViewCell
    {
        /// <summary>
        /// Email button touched up iside event
        /// </summary>
        public EventHandler EmailBtnTouchedUp { set; private get; }

        /// <summary>
        /// Call button touched up inside event
        /// </summary>

        public EventHandler CallBtnTouchedUp { set; private get; }

        /// <summary>
        /// String for the Title label
        /// </summary>
        public string Title
        {
            set => NameLabel.Text = value;
        }

        /// <summary>
        /// String for the body text label
        /// </summary>
        public string DirectoryDescription
        {
            set => DescriptionLabel.Text = value;
        }

        public string ProfileImageView
        {
            set
            {
                string imageAsHex = value;
                if (string.IsNullOrEmpty(imageAsHex))
                {
                    ProfileImage.Text = NameLabel.Text.ToUpperDefault();
                }
                else
                {
                    ProfileImage.BackgroundColor = UIColor.White;
                }
            }
        }

        [Action("CallBtn_TouchedUp:")]
        [GeneratedCode("iOS Designer", "1.0")]
        private void CallBtn_TouchedUp(UIButton sender)
        {
            this.CallBtnTouchedUp?.Invoke(sender, new EventArgs());
        }

        [Action("EmailBtn_TouchedUp:")]
        [GeneratedCode("iOS Designer", "1.0")]
        private void EmailBtn_TouchedUp(UIButton sender)
        {
            this.EmailBtnTouchedUp?.Invoke(sender, new EventArgs());
        }

        void ReleaseDesignerOutlets()
        {
            if (CallBtn != null)
            {
                CallBtn.Dispose();
                CallBtn = null;
            }

            if (DescriptionLabel != null)
            {
                DescriptionLabel.Dispose();
                DescriptionLabel = null;
            }

            if (EmailBtn != null)
            {
                EmailBtn.Dispose();
                EmailBtn = null;
            }

            if (NameLabel != null)
            {
                NameLabel.Dispose();
                NameLabel = null;
            }

            if (ProfileImage != null)
            {
                ProfileImage.Dispose();
                ProfileImage = null;
            }
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UIButton CallBtn { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel DescriptionLabel { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UIButton EmailBtn { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel NameLabel { set; get; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        private UILabel ProfileImage { set; get; }
    }
}
