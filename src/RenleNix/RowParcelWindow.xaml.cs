using System.Windows;
using System.Windows.Controls;
using Autodesk.AECC.Interop.Land;

namespace RenleNix
{
    /// <summary>
    /// Window for selecting the required info for ROW parcel
    /// </summary>
    public partial class RowParcelWindow : Window
    {
        
        //-------------------------------------------
        //-------------------------------------------
        public RowParcelWindow()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because the combo boxes exist only after it.
            FillForm();

        } // end of RowParcelWindow(); 

        
        /// <summary>
        /// Fill form with the sites and styles of the current document.
        ///   Adds a ROW site if the document has no sites. Selects the
        ///   first entry of each combo box.
        /// </summary>
        private void FillForm()
        {
            ComTools cTools = new ComTools();

            dynamic civilDoc = cTools.CivilDocument;

            // Make sure there is at least one site
            dynamic sites = civilDoc.Sites;
            if ( sites.Count == 0 )
            {
                // Gives SiteComboBox at least one entry for the selection below.
                sites.Add( "ROW Taking" );
            }

            // Populate combo boxes
            foreach ( dynamic site in sites )
            {
                SiteComboBox.Items.Add( site.Name );
            }
            SiteComboBox.SelectedIndex = 0;

            foreach ( dynamic style in civilDoc.ParcelStyles )
            {
                ParcelStyleComboBox.Items.Add( style.Name );
            }
            ParcelStyleComboBox.SelectedIndex = 0;

            dynamic labelStyles = civilDoc.ParcelLabelStyles;

            foreach ( dynamic style in labelStyles.AreaLabelStyles )
            {
                LabelStyleCombo.Items.Add( style.Name );
            }
            LabelStyleCombo.SelectedIndex = 0;

            foreach ( dynamic style in civilDoc.ParcelLabelStyles.LineLabelStyles )
            {
                LineLabelComboBox.Items.Add( style.Name );
            }
            LineLabelComboBox.SelectedIndex = 0;

            foreach ( dynamic style in civilDoc.ParcelLabelStyles.CurveLabelStyles )
            {
                ArcLabelComboBox.Items.Add( style.Name );
            }
            ArcLabelComboBox.SelectedIndex = 0;

        } // end of FillForm()


        /// <summary>
        /// Called to get selections from fields
        /// </summary>
        /// <param name="siteName"> Returned site name</param>
        /// <param name="styleName"> Returned style name </param>
        /// <param name="labelName"> Returned label style name </param>
        /// <param name="addLabels"> Returned 'add curve/line labels' </param>
        /// <param name="lineLabel"> Returned Line Label Style </param>
        /// <param name="arcLabel"> Returned Arc Label Style </param>
        /// <param name="clockwise"> Returned Label Curves To Make Them Clockwise</param>
        public void GetResults(out string siteName, out string styleName, 
            out string labelName, out bool addLabels, out string lineLabel, 
            out string arcLabel,out bool clockwise )
        {
            // Results from the combo boxes
            siteName = SiteComboBox.SelectedItem.ToString();
            styleName = ParcelStyleComboBox.SelectedItem.ToString();
            labelName = LabelStyleCombo.SelectedItem.ToString();
            // IsChecked is a bool?, so an indeterminate box counts as false.
            addLabels = AddSegmentLabelsCheckBox.IsChecked == true;
            lineLabel = LineLabelComboBox.SelectedItem.ToString();
            arcLabel = ArcLabelComboBox.SelectedItem.ToString();
            clockwise = ClockwiseLabels.IsChecked == true;
        } // end of GetResults()  

        
        private void AddSegmentLabelsCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // XAML can raise Checked while InitializeComponent is still running, before later
            // fields are assigned.
            if ( AddSegmentLabelsCheckBox == null )
            {
                // Form is still initializing bail
                return;
            }

            if ( LineLabelComboBox == null )
            {
                // Form is still initializing bail
                return;
            }

            // The segment label choices matter only with segment labels on. GetResults still reads
            // them when they are disabled.
            LineLabelComboBox.IsEnabled = AddSegmentLabelsCheckBox.IsChecked == true;
            ArcLabelComboBox.IsEnabled = AddSegmentLabelsCheckBox.IsChecked == true;
            ClockwiseLabels.IsEnabled = AddSegmentLabelsCheckBox.IsChecked == true;

        } // end of AddSegmentLabelsCheckBox_Checked() 

        
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // The window is hidden, not closed, so its controls can still be read below.
            Hide();

            GetResults( out var siteName, out var styleName, out var labelName, 
                out var addSegLabel, out var lineLabel, out var arcLabel, out var clockwise );

            ParcelTools.MakeParcelFront( siteName, styleName, labelName, 
                addSegLabel, lineLabel, arcLabel, clockwise );

        } // end of method OkButton_Click() 
        

        private void CancelButton_Click( object sender, RoutedEventArgs e )
        {
            // Closing skips MakeParcelFront, so nothing is created.
            Close();

        } // end of method CancelButton_Click()

    } // end of class RowParcelWindow

} // end of namespace RenleNix
