/*
 * Progress window whose run method passes the report directory to ReportMaker.Make and returns
 * once the report is written.
 */
using System;
using System.Windows.Forms;

namespace WordReport
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
            
        }

        public void run(string dir)
        {
            ReportMaker.Make(dir);
        }

        private void Form1_Load(object sender, EventArgs e)
        {

        }
    }
}
