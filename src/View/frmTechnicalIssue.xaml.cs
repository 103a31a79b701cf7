/*
 * Lets the issue window be dragged by pressing anywhere on it, and keeps a live count of
 * characters left in the multi-line issue box, turning that count red when fewer than 20 remain.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine.Base;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace MeldeRix.View
{
    /// <summary>
    /// Interaction logic for frmTechnicalIssue.xaml
    /// </summary>
    public partial class frmTechnicalIssue : Window
    {
        public frmTechnicalIssue()
        {
            InitializeComponent();
        }
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            this.DragMove();
        }
        private void TbMultiLineIssue_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                int iMaxLength = this.tbMultiLineIssue.MaxLength;
                // The length is taken after Trim, so leading and trailing spaces do not use up the
                // count. For example, with MaxLength 500 and 485 trimmed characters, the label
                // shows 15 and turns red.
                int iTextLength = this.tbMultiLineIssue.Text.Trim().Length;
                this.lblChar.Content = (iMaxLength - iTextLength);
                if((iMaxLength-iTextLength) < 20)
                {
                    lblChar.Foreground = new SolidColorBrush(Colors.Red);
                    lblCharacter.Foreground = new SolidColorBrush(Colors.Red);
                }
                else
                {
                    // The labels are set back to black here because the red brushes set for a low
                    // count stay until they are replaced.
                    lblChar.Foreground = new SolidColorBrush(Colors.Black);
                    lblCharacter.Foreground = new SolidColorBrush(Colors.Black);
                }
            }
            catch (Exception exp)
            {
                GlobalObjects.oLogWriterNew.LogException("TbMultiLineIssue_TextChanged(...)", exp);
            }
        }
    }
}
