using MeldeRix.Engine.Base;
using MeldeRix.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace MeldeRix
{
    /// <summary>
    ///  Loads and give functionality for frmSendMessage.xaml window.
    /// </summary>
    public partial class frmSendMessage : Window
    {
        ///<summary>
        ///
        /// This constructor loads and give functionality for the new message's form. 
        /// Client and Customer can sent message to each other using this from. 
        ///</summary>
        public frmSendMessage(int type = 0)
        {
            // Any failure here, including a ClientId that Convert cannot parse, is only logged;
            // the window still opens with whatever fields were set before it.
            try
            {
                InitializeComponent();

                string clientName = string.Empty, psychicName = string.Empty;
                int fromId = 0;

                psychicName = GlobalObjects.usr.DisplayName;
                // Type 0 replies within the current chat summary; any other value answers an
                // invitation and sets MissedAlertMessage to 1.
                if (type == 0)
                {
                    clientName = ChatSummary.ClientName;
                    fromId = Convert.ToInt32(ChatSummary.ClientId);
                    ((frmSendMessageViewModel)DataContext).MissedAlertMessage = 0;
                }
                else
                {
                    ((frmSendMessageViewModel)DataContext).MissedAlertMessage = 1;
                    clientName = GlobalObjects.usr.ClNameInvite;
                    fromId = Convert.ToInt32(GlobalObjects.usr.FromClientId);
                }
                lblClientName.Content = clientName;
                ((frmSendMessageViewModel)DataContext).ClientName = clientName;
                ((frmSendMessageViewModel)DataContext).psychicName = psychicName;
                ((frmSendMessageViewModel)DataContext).ToCustomerId = fromId;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException(Seed.LoadRes(1001298), ex);
            }
        }

        /// <summary>
        /// This function is used to drag the window by clicking over it.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove requires the left button to be down, which holds inside this handler.
            this.DragMove();
        }

        /// <summary>
        /// This function is used to count the no of words written in the textbox and shows remaining no of character in a character along with it allows user to type limit of character in a message.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TbMultiLine_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                int lengthCheck = tbMultiLine.MaxLength;
                // Trimmed length, so surrounding spaces do not count: with MaxLength 450, "  hi  "
                // shows 448 left.
                int txtLength = tbMultiLine.Text.Trim().Length;
                lblChar.Content = lengthCheck - txtLength;
                // Turns red from 19 left downward; 20 stays black.
                if ((lengthCheck - txtLength) < 20)
                {
                    lblChar.Foreground = new SolidColorBrush(Colors.Red);
                    lblCharacter.Foreground = new SolidColorBrush(Colors.Red);
                }
                else
                {
                    // Both labels are reset to black so the warning clears once text is deleted.
                    lblChar.Foreground = new SolidColorBrush(Colors.Black);
                    lblCharacter.Foreground = new SolidColorBrush(Colors.Black);
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException(Seed.LoadRes(1001302), ex);
            }
        }
    }
}
