using MeldeRix.Engine.Base;
using System;
using System.Windows;

namespace MeldeRix.View
{
    /// <summary>
    /// A client's question offered to the expert, with the time it was asked and the time to
    /// answer it by.
    /// </summary>
    public partial class frmHireCount : Window
    {
        public frmHireCount()
        {
            InitializeComponent();
            Name = "frmHireCount";
        }

        public void EmailHireCount(string sClientName, string sQuestion, DateTime dtAsked, DateTime dtRespondBy)
        {
            try
            {
                lblClientName.Content = sClientName;
                txtQuestion.Text = sQuestion;
                lblAsked.Content = "Asked: " + dtAsked.ToString("dd/MM/yyyy HH:mm");
                lblRespondBy.Content = "Respond by: " + dtRespondBy.ToString("dd/MM/yyyy HH:mm");
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("EmailHireCount", ex);
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
