/*
 * Shows a borderless, semi-transparent, topmost status box while printing runs. Callers on any
 * thread are marshalled to the UI thread through Invoke. A reference count keeps the box up until
 * every Show has a matching Hide.
 */
using System;
using System.Web;
using System.Windows.Forms;

namespace WebPrintService
{
    public partial class FormPrinting : Form
    {
        private int referenceCount = 0;

        public FormPrinting()
        {
            InitializeComponent();
            // Creating the handle here lets Invoke work before the form has ever been shown.
            CreateHandle();
        }
        
        public void Show(string text)
        {
            this.Invoke(new Action(() =>
            {
                labelState.Text = text;
                referenceCount++;
                // Only the first of nested Show calls displays the form, and stopping the timer
                // cancels a pending close.
                if (referenceCount == 1)
                    base.Show();
                timerClose.Enabled = false;
            }));
        }

        public void Hide(string text)
        {
            this.Invoke(new Action(() =>
            {
                referenceCount--;
                // Show, Show, Hide leaves the count at 1 and the box visible; at 0 a non-blank
                // text stays up until the timer ticks one second later.
                if (referenceCount == 0)
                {
                    if (string.IsNullOrWhiteSpace(text))
                    {
                        base.Hide();
                    }
                    else
                    {
                        labelState.Text = text;
                        timerClose.Enabled = true;
                    }
                }
            }));
        }

        public void Update(string text)
        {
            this.Invoke(new Action(() =>
            {
                labelState.Text = text;
            }));
        }

        private void timerClose_Tick(object sender, EventArgs e)
        {
            base.Hide();
        }
    }
}
