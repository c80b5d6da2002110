using System.Drawing;

namespace QuadSequencer.Forms
{
    public class TSProgressText : System.Windows.Forms.ToolStripStatusLabel
    {
        public int _Value;
        /// <summary>
        /// Percentage kept between 0 and 100; any out-of-range value is clamped, and each set
        /// repaints.
        /// </summary>
        public int Value
        {
            get => _Value;
            set
            {
                _Value = value;
                if      ( _Value < 0 ) _Value = 0;
                else if ( _Value > 100 ) _Value = 100;
                Invalidate( );
            }
        }

        public TSProgressText( )
        {
            InitializeComponent( );
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
        {
            // The fill width is Value percent of the label, for example 40 on a width of 200 fills
            // 80 pixels; the designer always shows 50 percent.
            pe.Graphics.FillRectangle(Brushes.LimeGreen, 0, 0, (DesignMode ? 50 : Value) * Width / 100, Height);

            // Base painting runs after the fill so the text is drawn over the bar.
            base.OnPaint(pe);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose( );
            }
            base.Dispose( disposing );
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent( )
        {
            components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
