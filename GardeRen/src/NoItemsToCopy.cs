/*
 * Dialog whose public text box, preset to 1, holds the copy count.
 */
using System.Windows.Forms;

namespace GardeRen {
    public partial class NoItemsToCopy : Form {
        public NoItemsToCopy() {
            InitializeComponent();
        }
    }
}
