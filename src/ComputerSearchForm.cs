/*
 * Form with no controls; its constructor only applies the designer's size and title.
 */
using System.Windows.Forms;

namespace SolraDor
{
    public partial class ComputerSearchForm : Form
    {
        public ComputerSearchForm()
        {
            InitializeComponent();
        }
    }
}
