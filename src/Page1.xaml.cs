/*
 * Lets the user choose the canvas size and background color, previewing them on a scaled rectangle
 * before they are copied into the shared App fields. On arrival the controls are filled from App.
 * The size boxes are clamped when they lose focus, and drag gestures drive the three color
 * sliders, recoloring the preview at once. Nothing reaches App until the confirm button is
 * pressed; the back button leaves App unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework.GamerServices;
using System.Windows.Navigation;

namespace HandPaint
{
    public partial class Page1 : PhoneApplicationPage
    {
        /// <summary>
        /// Last accepted width and height, used to restore a text box whose text does not parse.
        /// </summary>
        private int kariwith;
        private int kariheight;
        public Page1()
        {
            InitializeComponent();
        }
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            App b = (App)App.Current;
            kariwith = b.pubwith;
            kariheight = b.pubheight;
            slider1.Value = b.backred;
            slider2.Value = b.backgreen;
            slider3.Value = b.backblue;
            textBox1.Text = b.pubwith.ToString();
            textBox2.Text = b.pubheight.ToString();
            rect1.Fill = new SolidColorBrush(Color.FromArgb(255, b.backred, b.backgreen, b.backblue));
            // Uses the stored size so the preview matches the current canvas before any edit.
            setborder(b.pubwith,b.pubheight);
        }
        private void textBox1_LostFocus(object sender, RoutedEventArgs e)
        {
            int newwith;
            // Text that is not an integer leaves kariwith unchanged, and the box is reset to it
            // below. An accepted value is clamped to 1–4000.
            if (int.TryParse(textBox1.Text,out newwith))
            {
                if (newwith <= 0)
                {
                    newwith = 1;
                }
                if (newwith > 4000)
                {
                    newwith = 4000;
                }
                kariwith = newwith;
                // Assumes textBox2 holds an integer, as its own handler and OnNavigatedTo leave
                // it; otherwise int.Parse throws.
                setborder(kariwith, int.Parse(textBox2.Text));
            }
            textBox1.Text = kariwith.ToString();
        }

        private void textBox2_LostFocus(object sender, RoutedEventArgs e)
        {
            int newheight;
            if (int.TryParse(textBox2.Text,out newheight))
            {
                if (newheight <= 0)
                {
                    newheight = 1;
                }
                if (newheight > 4000)
                {
                    newheight = 4000;
                }
                kariheight = newheight;
                // Same assumption, here about textBox1.
                setborder(int.Parse(textBox1.Text), kariheight);
            }
            textBox2.Text = kariheight.ToString();
        }
        
        //运用DependencyObject的SetValue方法，由于我们的背景经过了缩小或等比例放大，需要重新设置左边距和上边距以实现居中
        /// <summary>
        /// 我们的背景经过了缩小或等比例放大，需要重新设置左边距和上边距以实现居中
        /// </summary>
        private void setborder(int inwith,int inheight)
        {
            double scale;
            // Picks the smaller of the two ratios so the rectangle fits a 480x200 band. The ratio
            // can exceed 1, so small sizes are enlarged.
            if (((double)480/inwith)>((double)200/inheight))
            {
                scale = (double)200 / inheight;
            }
            else
            {
                scale = (double)480 / inwith;
            }
            // For 480x800, scale = min(1, 0.25) = 0.25. That gives a 120x200 rectangle placed at
            // (180, 492).
            int width = (int)(scale * inwith);
            // For 4000x100, 0.12 is less than 2, so scale is 0.12 and the rectangle is 480x12. For
            // 100x100, scale is 2, giving 200x200 at left 140.
            int height = (int)(scale * inheight);
            double left = (480 - width) / 2d;
            // Centers the rectangle horizontally across the 480 width and vertically in the band
            // that starts at y = 492.
            double top = (200 - height) / 2d + 492;
            rect1.Width = width;
            rect1.Height = height;
            rect1.SetValue(Canvas.LeftProperty, left);
            rect1.SetValue(Canvas.TopProperty, top);
        }

        //红色
        private void GestureListener_DragDelta(object sender, DragDeltaGestureEventArgs e)
        {
            // Maps the touch point on the slider to 0–255, with the track starting 12 pixels in
            // and spanning 336. X = 180 gives 168 × 255 / 336 = 127.5; the slider keeps 127.5 and
            // the byte cast below truncates it to 127.
            double newred = ((e.GetPosition(slider1).X-12) * 255 / 336);
            if (newred > 255)
            {
                newred = 255;
            }
            else if (newred < 0)
            {
                newred = 0;
            }
            slider1.Value = newred;
            byte newred1 = (byte)newred;
            // The other two channels are read from their sliders, so the preview shows all three
            // current values.
            byte newgreen = (byte)slider2.Value;
            byte newblue = (byte)slider3.Value;
            rect1.Fill =new SolidColorBrush(Color.FromArgb(255, newred1, newgreen, newblue));
        }
        //绿色
        private void GestureListener_DragDelta_1(object sender, DragDeltaGestureEventArgs e)
        {
            // Same mapping and clamping as the red handler, applied to green.
            double newgreen = ((e.GetPosition(slider2).X-12) * 255 / 336);
            if (newgreen > 255)
            {
                newgreen = 255;
            }
            else if (newgreen < 0)
            {
                newgreen = 0;
            }
            slider2.Value = newgreen;
            byte newred = (byte)slider1.Value;
            byte newgreen1 = (byte)newgreen;
            byte newblue = (byte)slider3.Value;
            rect1.Fill = new SolidColorBrush(Color.FromArgb(255, newred, newgreen1, newblue));
        }
        //蓝色
        private void GestureListener_DragDelta_2(object sender, DragDeltaGestureEventArgs e)
        {
            // Same mapping and clamping, applied to blue.
            double newblue = ((e.GetPosition(slider3).X-12) * 255 / 336);
            if (newblue > 255)
            {
                newblue = 255;
            }
            else if (newblue < 0)
            {
                newblue = 0;
            }
            slider3.Value = newblue;
            byte newred = (byte)slider1.Value;
            byte newgreen = (byte)slider2.Value;
            byte newblue1 = (byte)newblue;
            rect1.Fill = new SolidColorBrush(Color.FromArgb(255, newred, newgreen, newblue1));
        }

        //返回按钮
        private void button6_Click(object sender, RoutedEventArgs e)
        {
            // Leaves without writing to App, so any edits on this page are dropped.
            NavigationService.GoBack();
        }
        //确认按钮
        private void button5_Click(object sender, RoutedEventArgs e)
        {
            App b = (App)App.Current;
            // Commits the values. byte.Parse throws unless textBlock8, textBlock9 and textBlock12
            // each hold a whole number from 0 to 255.
            b.pubwith = int.Parse(textBox1.Text);
            b.pubheight = int.Parse(textBox2.Text);
            b.backred = byte.Parse(textBlock8.Text);
            b.backgreen = byte.Parse(textBlock9.Text);
            b.backblue = byte.Parse(textBlock12.Text);
            // The flag is raised together with the new values before returning to the previous
            // page.
            b.newbackchec = true;
            NavigationService.GoBack();
        }
    }
}
