/*
 * Shows three channel images merged with user-chosen per-channel weights in a render control.
 * InitData stores the channels and draws once; after that, any weight spin-box change re-merges
 * all three channels and redraws.
 */
using Brivono.Algorithm.Comm;
using HalconDotNet;
using Sunny.UI;
using System.Windows.Forms;

namespace Brivono.Algorithm.SolidWelding.UI
{
    public partial class FCustomRGB : UIForm
    {

        public int CurPos = 1;
        private FormSuperRender _hWin;
        private HImage imgR;
        private HImage imgG;
        private HImage imgB;
        public FCustomRGB()
        {
            InitializeComponent();

            _hWin = new FormSuperRender();
            _hWin.Dock = DockStyle.Fill;
            tableLayoutMain.Controls.Add(_hWin);
            // Column 0 is the percent-sized column, so the image view fills the space left of the
            // 300-pixel weight panel in column 1.
            tableLayoutMain.SetCellPosition(_hWin, new TableLayoutPanelCellPosition(0, 0));

            numR.ValueChanged += Num_ValueChanged;
            numG.ValueChanged += Num_ValueChanged;
            numB.ValueChanged += Num_ValueChanged;


        }

        private void Num_ValueChanged(object sender, double value)
        {
            // Weight changes made before InitData supplies all three channels are ignored.
            if (imgR != null && imgG != null && imgB != null)
            {
                double f1 = numR.Value;
                double f2 = numG.Value;
                double f3 = numB.Value;
                var himg = ImgProcUtil.MergeImage(imgR, imgG, imgB, f1, f2, f3);
                _hWin.SetHImage(himg, false, false);
            }
        }

        public void InitData(HImage _imgR, HImage _imgG, HImage _imgB)
        {
            imgR = _imgR;
            imgG = _imgG;
            imgB = _imgB;
            // The spin boxes start at 1 and accept -10 to 10 with two decimals.
            double f1 = numR.Value;
            double f2 = numG.Value;
            double f3 = numB.Value;
            var himg = ImgProcUtil.MergeImage(imgR, imgG, imgB, f1, f2, f3);
            _hWin.SetHImage(himg, false, false);
        }

    }
}
