using System.Windows.Forms;


namespace App.Trading
{
    public partial class MainForm : Form
    {
    }
}
