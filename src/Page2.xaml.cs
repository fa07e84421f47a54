/*
 * Lets the user choose the pen size and ARGB color, previewing them on an ellipse before they are
 * copied into the shared App fields. OnNavigatedTo loads the current pen from App into four
 * sliders, two text boxes and the preview. The size boxes are clamped when they lose focus, and
 * drag gestures on each slider recolor the preview with all four channels. Only the confirm button
 * writes back to App and raises newpencheck; the back button discards the edits.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;

namespace HandPaint
{
    public partial class Page2 : PhoneApplicationPage
    {
        /// <summary>
        /// Last accepted pen width and height, used to restore a text box whose entry does not
        /// parse.
        /// </summary>
        private int kpwith;
        private int kpheight;
        public Page2()
        {
            InitializeComponent();
        }
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            App b = (App)App.Current;
            kpwith = b.pubpenw;
            kpheight = b.pubpenh;
            slider4.Value = b.penred;
            slider5.Value = b.pengreen;
            slider6.Value = b.penblue;
            slider7.Value = b.penalpha;
            textBox3.Text = b.pubpenw.ToString();
            textBox4.Text = b.pubpenh.ToString();
            // Includes alpha, so a translucent pen looks translucent in the preview.
            ellipse1.Fill = new SolidColorBrush(Color.FromArgb(b.penalpha,b.penred, b.pengreen, b.penblue));
            setpenwh(b.pubpenw, b.pubpenh);
        }

        /// <summary>
        /// Draws the ellipse at the actual pen size, with no scaling, since the size is at most
        /// 100x100.
        /// </summary>
        private void setpenwh(int inwith ,int inheight)
        {
            ellipse1.Width = inwith;
            ellipse1.Height = inheight;
            double left = (480 - inwith) / 2d;
            // Centers the ellipse across the 480 width and vertically in a 100-pixel band starting
            // at y = 579. A 5x5 pen sits at left 237.5, top 47.5 + 579 = 626.5.
            double top = (100 - inheight) / 2d + 579;
            ellipse1.SetValue(Canvas.LeftProperty, left);
            ellipse1.SetValue(Canvas.TopProperty, top);
        }
        //红色
        private void GestureListener_DragDelta_3(object sender, DragDeltaGestureEventArgs e)
        {
            // Same 12-pixel offset and 336-pixel span as Page1: X = 348 gives exactly 255, and
            // anything to the left of X = 12 clamps to 0.
            double newred = ((e.GetPosition(slider4).X-12) * 255 / 336);
            if (newred > 255)
            {
                newred = 255;
            }
            else if (newred < 0)
            {
                newred = 0;
            }
            slider4.Value = newred;
            byte newred1 = (byte)newred;
            byte newgreen = (byte)slider5.Value;
            byte newblue = (byte)slider6.Value;
            // The alpha slider is read as well, so the preview keeps the current transparency
            // while red changes.
            byte newalp = (byte)slider7.Value;
            ellipse1.Fill = new SolidColorBrush(Color.FromArgb(newalp, newred1, newgreen, newblue));
        }
        //绿色
        private void GestureListener_DragDelta_4(object sender, DragDeltaGestureEventArgs e)
        {
            // Same mapping and clamping as the red handler, applied to green.
            double newgreen = ((e.GetPosition(slider5).X-12) * 255 / 336);
            if (newgreen > 255)
            {
                newgreen = 255;
            }
            else if (newgreen < 0)
            {
                newgreen = 0;
            }
            slider5.Value = newgreen;
            byte newred = (byte)slider4.Value;
            byte newgreen1 = (byte)newgreen;
            byte newblue = (byte)slider6.Value;
            byte newalp = (byte)slider7.Value;
            ellipse1.Fill = new SolidColorBrush(Color.FromArgb(newalp, newred, newgreen1, newblue));
        }
        //蓝色
        private void GestureListener_DragDelta_5(object sender, DragDeltaGestureEventArgs e)
        {
            // Same mapping and clamping, applied to blue.
            double newblue = ((e.GetPosition(slider6).X-12) * 255 / 336);
            if (newblue > 255)
            {
                newblue = 255;
            }
            else if (newblue < 0)
            {
                newblue = 0;
            }
            slider6.Value = newblue;
            byte newred = (byte)slider4.Value;
            byte newgreen = (byte)slider5.Value;
            byte newblue1 = (byte)newblue;
            byte newalp = (byte)slider7.Value;
            ellipse1.Fill = new SolidColorBrush(Color.FromArgb(newalp, newred, newgreen, newblue1));
        }
        //透明度
        private void GestureListener_DragDelta_6(object sender, DragDeltaGestureEventArgs e)
        {
            // Alpha uses the same mapping. A value of 0 makes the preview fully transparent and
            // 255 makes it fully opaque.
            double newalp = ((e.GetPosition(slider7).X-12) * 255 / 336);
            if (newalp > 255)
            {
                newalp = 255;
            }
            else if (newalp < 0)
            {
                newalp = 0;
            }
            slider7.Value = newalp;
            byte newred = (byte)slider4.Value;
            byte newgreen = (byte)slider5.Value;
            byte newblue = (byte)slider6.Value;
            byte newalp1 = (byte)newalp;
            ellipse1.Fill = new SolidColorBrush(Color.FromArgb(newalp1, newred, newgreen, newblue));
        }
        
        private void textBox3_LostFocus(object sender, RoutedEventArgs e)
        {
            int newwith;
            // Text that is not an integer keeps the previous kpwith. An accepted value is clamped
            // to 1–100, the limit that keeps the preview within its band.
            if (int.TryParse(textBox3.Text, out newwith))
            {
                if (newwith <= 0)
                {
                    newwith = 1;
                }
                if (newwith > 100)
                {
                    newwith = 100;
                }
                kpwith = newwith;
                // Relies on textBox4 holding an integer, as its own handler and OnNavigatedTo
                // leave it; otherwise int.Parse throws.
                setpenwh(kpwith, int.Parse(textBox4.Text));
            }
            textBox3.Text = kpwith.ToString();
        }

        private void textBox4_LostFocus(object sender, RoutedEventArgs e)
        {
            int newheight;
            if (int.TryParse(textBox4.Text, out newheight))
            {
                if (newheight <= 0)
                {
                    newheight = 1;
                }
                if (newheight > 100)
                {
                    newheight = 100;
                }
                kpheight = newheight;
                // Same reliance, here on textBox3.
                setpenwh(int.Parse(textBox3.Text), kpheight);
            }
            textBox4.Text = kpheight.ToString();
        }
        //返回按钮
        private void button8_Click(object sender, RoutedEventArgs e)
        {
            // Leaves without writing to App, so any pen edits are dropped.
            NavigationService.GoBack();
        }
        //确认按钮
        private void button7_Click(object sender, RoutedEventArgs e)
        {
            App b = (App)App.Current;
            // Commits the values. byte.Parse throws unless textBlock14, textBlock15, textBlock18
            // and textBlock21 each hold a whole number from 0 to 255.
            b.pubpenw = int.Parse(textBox3.Text);
            b.pubpenh = int.Parse(textBox4.Text);
            b.penred = byte.Parse(textBlock14.Text);
            b.pengreen = byte.Parse(textBlock15.Text);
            b.penblue = byte.Parse(textBlock18.Text);
            b.penalpha = byte.Parse(textBlock21.Text);
            // The flag is raised together with the new pen values before returning.
            b.newpencheck = true;
            NavigationService.GoBack();
        }
    }
}
