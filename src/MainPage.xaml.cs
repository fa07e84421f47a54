/*
 * A finger-painting page that draws strokes over a WriteableBitmap shown in image1, which is
 * fitted into a 480 by 594 area and can be zoomed and panned. A toggle switches between two modes.
 * In draw mode, drags become ink previewed on inkPresenter1 and are then rendered into wbmp at
 * bitmap resolution. In move mode, drags and pinches move and scale the shared transform. Before
 * each stroke wbmp is copied to wbmp2, so ellipse2 can swap the display between the two as a
 * one-step undo and redo, and saving writes whichever one is shown. Canvas size, background colour
 * and pen settings arrive through flags and values on the App object, which Loaded reads and
 * clears, and a chosen photo can also become the canvas.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO.IsolatedStorage;
using System.IO;
using Microsoft.Xna.Framework.Media;
using Microsoft.Phone.Tasks;

namespace HandPaint
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Pixel size of the drawing bitmap, also used by setimage and when saving; replaced by App
        /// values or by a chosen photo's size.
        /// </summary>
        private int bwith=480;
        private int bheight = 800;
        /// <summary>
        /// Current drawing, shown in image1 unless backwbmp is set; each finished stroke is
        /// rendered into it.
        /// </summary>
        private WriteableBitmap wbmp;
        /// <summary>
        /// Copy of wbmp taken when a stroke starts, so it holds the picture from before the latest
        /// stroke.
        /// </summary>
        private WriteableBitmap wbmp2;
        /// <summary>
        /// On-screen size (stpw, stph) and canvas position (stpx, stpy) of image1 at scale 1, set
        /// by setimage; the pan limits and the coordinate conversions all depend on them.
        /// </summary>
        private double stpw;
        private double stph;
        private double stpx;
        private double stpy;
        /// <summary>
        /// True in draw mode, false in move mode; set by toggleSwitch1.
        /// </summary>
        private bool drawcheck=false;
        /// <summary>
        /// Scale at the start of a pinch; OnPinchDelta multiplies it by the distance ratio.
        /// </summary>
        private double initialScale = 1;
        private Color pencol = Colors.Black;
        private int penw = 5;
        private int penh = 5;
        /// <summary>
        /// Points of the current stroke in bitmap-scaled units, collected from drag start to drag
        /// end.
        /// </summary>
        StylusPointCollection newPoints = new StylusPointCollection();
        /// <summary>
        /// Bitmap pixels per screen pixel at the zoom in effect when the stroke started.
        /// </summary>
        private double bairitu;
        /// <summary>
        /// Last touch position in inkPresenter1 coordinates, used as the start of the next preview
        /// segment.
        /// </summary>
        private double penposix;
        private double penposiy;
        /// <summary>
        /// True while image1 shows wbmp2, that is, while the last stroke is undone.
        /// </summary>
        private bool backwbmp = false;
        /// <summary>
        /// Set only when a drag starts inside the 0 to 594 band, so OnDragDelta ignores drags that
        /// began elsewhere.
        /// </summary>
        private bool movecheck=false;       
        
        public MainPage()
        {
            InitializeComponent();
        }

        
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            App app = (App)App.Current;

            // The app bar is rebuilt only while app.kidoucheck is false, so returning to the page
            // does not add the buttons again.
            if (!app.kidoucheck)
            {
                ApplicationBar.Buttons.Clear();
                ApplicationBarIconButton newButton = new ApplicationBarIconButton();
                newButton.IconUri = new Uri("/icons/appbar.new.rest.png", UriKind.Relative);
                newButton.Text = AppResource.String2;
                newButton.Click += new EventHandler(ApplicationBarIconButton_Click);
                ApplicationBarIconButton penButton = new ApplicationBarIconButton();
                penButton.IconUri = new Uri("/icons/appbar.edit.rest.png", UriKind.Relative);
                penButton.Text = AppResource.String3;
                penButton.Click += new EventHandler(ApplicationBarIconButton_Click_1);
                ApplicationBarIconButton openButton = new ApplicationBarIconButton();
                openButton.IconUri = new Uri("/icons/appbar.folder.rest.png", UriKind.Relative);
                openButton.Text = AppResource.String10;
                openButton.Click += new EventHandler(ApplicationBarIconButton_Click_2);
                ApplicationBarIconButton saveButton = new ApplicationBarIconButton();
                saveButton.IconUri = new Uri("/icons/appbar.save.rest.png", UriKind.Relative);
                saveButton.Text = AppResource.String11;
                saveButton.Click += new EventHandler(ApplicationBarIconButton_Click_3);
                // The buttons appear in the order new, open, save, pen, which differs from the
                // order in which they are created.
                ApplicationBar.Buttons.Add(newButton);
                ApplicationBar.Buttons.Add(openButton);
                ApplicationBar.Buttons.Add(saveButton);
                ApplicationBar.Buttons.Add(penButton);
                app.kidoucheck = true;
            }

            // A new blank canvas: setimage can run before the bitmaps exist because it only needs
            // bwith and bheight, and the opaque background colour is painted by rendering a
            // rectangle into wbmp.
            if (app.newbackchec)
            {
                bwith=app.pubwith;
                bheight = app.pubheight;
                setimage();
               

                wbmp = new WriteableBitmap(bwith, bheight);
                // wbmp2 starts blank and gets content when the first stroke begins.
                wbmp2 = new WriteableBitmap(bwith, bheight);
                
                Rectangle r = new Rectangle();
                r.Width = bwith;
                r.Height = bheight;
                r.Fill = new SolidColorBrush(Color.FromArgb(255,app.backred,app.backgreen,app.backblue));           
                wbmp.Render(r, new TranslateTransform { X = 0, Y = 0 });
                 wbmp.Invalidate();
                 image1.Source = wbmp;
                 // Zoom and pan are reset because the old limits do not fit the new size.
                 this.transform.ScaleX = this.transform.ScaleY =
                     1;

                 this.transform.TranslateX = this.transform.TranslateY =
                     0;

                 toggleSwitch1.IsEnabled = true;
                // Hidden because there is no stroke to undo yet; backwbmp false keeps image1 on
                // wbmp.
                ellipse2.Visibility = System.Windows.Visibility.Collapsed;
                backwbmp = false;
                app.newbackchec = false;
            }

            // Pen colour and size are applied once, then the flag is cleared.
            if (app.newpencheck)
            {
                penw = app.pubpenw;
                penh = app.pubpenh;

                pencol = Color.FromArgb(app.penalpha, app.penred, app.pengreen, app.penblue);
                app.newpencheck = false;
            }
        }

        

        //ページ呼び出し用アプリケーションバーボタン
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            
            // When this page shows again, Loaded checks app.newbackchec to decide whether to build
            // a new canvas.
            this.NavigationService.Navigate(new Uri("/Page1.xaml", UriKind.Relative)); 
            //画面遷移
        }

        private void ApplicationBarIconButton_Click_1(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/Page2.xaml", UriKind.Relative));

        }

       


        //画像から背景描画
                                 private void ApplicationBarIconButton_Click_2(object sender, EventArgs e)
                {
                    // The result arrives later through Completed; nothing changes when the task
                    // result is not OK.
                    PhotoChooserTask photoChooserTask = new PhotoChooserTask();
                    photoChooserTask.Completed+=(sx,ex) =>{
                       if (ex.TaskResult==TaskResult.OK)
                    {
                        // The 0 by 0 bitmap only serves to decode the photo with SetSource;
                        // afterwards PixelWidth and PixelHeight give the canvas size at full photo
                        // resolution.
                        WriteableBitmap bi = new WriteableBitmap(0, 0);
                        bi.SetSource(ex.ChosenPhoto);
                        ex.ChosenPhoto.Close();
                        bwith=bi.PixelWidth;
                        bheight=bi.PixelHeight;
                        
                        



                        // The photo is drawn through an Image element so Render can copy it into a
                        // fresh wbmp of the same size.
                        Image backimg=new Image();
                        backimg.Width=bwith;
                        backimg.Height=bheight;
                        
                        backimg.Source=bi;
                        wbmp = new WriteableBitmap(bwith, bheight);
                        wbmp2 = new WriteableBitmap(bwith, bheight);
                        wbmp.Render(backimg, new TranslateTransform { X = 0, Y = 0 });
                        wbmp.Invalidate();

                        setimage();
                        
                        image1.Source = wbmp;
                        
                        this.transform.ScaleX
                             = this.transform.ScaleY =
                                 1;

                        this.transform.TranslateX
                             = this.transform.TranslateY =
                                 0;

                        // 240 and 297 are half of 480 and 594, the middle of the display area.
                        penposix = 240;
                        penposiy = 297;
                        toggleSwitch1.IsEnabled = true;
                        ellipse2.Visibility = 
                            System.Windows.Visibility.Collapsed;
                        backwbmp = false;
                        
                        
                       
                    }
                    }
                    ;
                    photoChooserTask.Show();
                    photoChooserTask = null;
                    
                }

        //保存

       private void ApplicationBarIconButton_Click_3(object sender, EventArgs e)
        {
           // Nothing is saved before a canvas exists, because wbmp is only assigned when a new
           // canvas is made or a photo is opened.
           if(wbmp!=null)
           {

                // The JPEG is first written to a temporary isolated storage file because
                // SavePicture reads from a stream; any earlier temp file is deleted first.
                string tempJPEG = "TempJPEG";
                IsolatedStorageFile isStore = IsolatedStorageFile.GetUserStoreForApplication();
                if (isStore.FileExists(tempJPEG))
                {
                    isStore.DeleteFile(tempJPEG);
                }
                IsolatedStorageFileStream targetStream = isStore.CreateFile(tempJPEG);
                // Saves the picture that is on screen, which is the undone one while backwbmp is
                // set.
                if (backwbmp)
                {
                    // Orientation 0, quality 100.
                    wbmp2.SaveJpeg(targetStream, bwith, bheight, 0, 100);
                }
                else
                {
                    wbmp.SaveJpeg(targetStream, bwith, bheight, 0, 100);
                }

                targetStream.Close();
                // Reopened for reading so SavePicture reads the data from its start.
                targetStream = isStore.OpenFile(tempJPEG, FileMode.Open, FileAccess.Read);
                MediaLibrary library = new MediaLibrary();
                // The finally block closes the stream and the store even if SavePicture throws; in
                // that case the message is not shown.
                try
                {
                    library.SavePicture("Hand.jpg", targetStream);
                }
                finally
                {
                    targetStream.Close();
                    isStore.Dispose();
                }
                MessageBox.Show(AppResource.String14);
           }
        }


       //手書き操作開始

       //手書きモード・移動モード切り替えボタンOn時
        private void toggleSwitch1_Checked(object sender, RoutedEventArgs e)
        {
            // Clearing the points on each switch drops any stroke in progress.
            drawcheck = true;
            newPoints.Clear();
            

        }
        //手書きモード・移動モード切り替えボタンOFF時
        private void toggleSwitch1_Unchecked(object sender, RoutedEventArgs e)
        {
            drawcheck = false;
            newPoints.Clear();
            
        }

        private void GestureListener_DragStarted(object sender,DragStartedGestureEventArgs e)
        {
            // Position is relative to inkPresenter1; drags that start outside the 0 to 594 band do
            // nothing at all, including panning.
            Point start = e.GetPosition(this.inkPresenter1);
            double y = start.Y;
            if (y >= 0 && y <= 594)
            {
                movecheck = true;
                if (drawcheck)
                {
                    // Undo snapshot: normally wbmp is copied into wbmp2. If the last stroke was
                    // undone, wbmp2 is copied back into wbmp instead, so the undo becomes
                    // permanent and the new stroke draws on it.
                    Image img = new Image();
                    img.Width = bwith;
                    img.Height = bheight;
                    if (!backwbmp)
                    {
                        img.Source = wbmp;
                        wbmp2.Render(img, new TranslateTransform { X = 0, Y = 0 });
                        wbmp2.Invalidate();
                    }
                    else
                    {
                        img.Source = wbmp2;
                        wbmp.Render(img, new TranslateTransform { X = 0, Y = 0 });
                        wbmp.Invalidate();
                        backwbmp = false;
                    }
                    // bwith / stpw is bitmap pixels per screen pixel at scale 1, divided here by
                    // the zoom. With the default 480 by 800 canvas stpw is 356.4, so bairitu is
                    // about 1.347 at scale 1 and about 0.673 at scale 2.
                    bairitu = bwith / stpw / this.transform.ScaleX;

                    penposix = e.GetPosition(this.inkPresenter1).X;
                    penposiy = y;
                    // Only scaled here; the pan and zoom offset is added when the stroke is
                    // rendered in DragCompleted.
                    StylusPoint newPoint = new StylusPoint(penposix * bairitu, penposiy * bairitu);

                   
                    newPoints.Add(newPoint);
                    image1.Source = wbmp;
                }
            }
        }
        /// <summary>
        /// Dragイベントハンドラ
        /// </summary>
        /// <param name="sender">イベントが発生したオブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnDragDelta(object sender,DragDeltaGestureEventArgs e)
        {
            if (movecheck)
            {
                if (!drawcheck)
                {

                    // The pan is applied and then pulled back so the zoomed image always covers
                    // its fitted rectangle; 240 and 327 are its centre (stpx + stpw/2, stpy +
                    // stph/2). E.g. with stpx 0, stpw 480 and scale 2 the left edge is x - 240, so
                    // x is held between -240 and 240; at scale 1 it is held at 0.
                    double x = transform.TranslateX + e.HorizontalChange;
                    double y = transform.TranslateY + e.VerticalChange;
                    transform.TranslateX = x;
                    transform.TranslateY = y;
                    double scale = transform.ScaleX;
                    if ((240 - scale * stpw / 2 + x) > stpx)
                    {
                        transform.TranslateX = stpx - 240 + (scale * stpw / 2);
                    }
                    if ((240 + scale * stpw / 2 + x) < (stpx + stpw))
                    {
                        transform.TranslateX = stpw + stpx - ((stpw * scale) / 2) - 240;
                    }
                    if ((327 - scale * stph / 2 + y) > stpy)
                    {
                        transform.TranslateY = stpy - 327 + (scale * stph / 2);
                    }
                    if ((327 + scale * stph / 2 + y) < (stpy + stph))
                    {
                        transform.TranslateY = stph + stpy - ((stph * scale) / 2) - 327;
                    }
                }
                else
                {
                    // The previous and current positions form a short preview stroke in screen
                    // units at the unscaled pen size, while the same point times bairitu is added
                    // to newPoints for the final render.
                    StylusPoint pre = new StylusPoint(penposix, penposiy);
                    penposix = e.GetPosition(this.inkPresenter1).X;
                    // The position is stored before the check, so a skipped point still becomes
                    // the start of the next segment.
                    penposiy = e.GetPosition(this.inkPresenter1).Y;

                    if (penposix != 0 && penposiy != -62)
                    {

                        StylusPoint nex = new StylusPoint(penposix, penposiy);
                        StylusPoint newPoint2 = new StylusPoint(penposix * bairitu, penposiy * bairitu);


                        StylusPointCollection newPoints2 = new StylusPointCollection();
                        newPoints2.Add(pre);
                        newPoints2.Add(nex);
                        newPoints.Add(newPoint2);
                        Stroke _stroke = new Stroke(newPoints2);
                        _stroke.DrawingAttributes.Color = pencol;
                        _stroke.DrawingAttributes.Width = penw;
                        _stroke.DrawingAttributes.Height = penh;
                        inkPresenter1.Strokes.Add(_stroke);
                    }

                }
            }
        }

        private void GestureListener_DragCompleted(object sender,
 DragCompletedGestureEventArgs e)
        {
            if (drawcheck)
            {
                // A stroke needs at least two points; a tap leaves the bitmap unchanged, though
                // DragStarted has already refreshed the snapshot.
                if (newPoints.Count > 1)
                {

                    // Shows the undo button in its back state now that there is a stroke to undo.
                    ImageBrush ib = new ImageBrush();
                    ib.ImageSource =
                         new BitmapImage(new Uri("/HandPaint;component/Images/appbar.back.rest.png", UriKind.Relative));
                    ellipse2.Fill = ib;


                    ellipse2.Visibility = System.Windows.Visibility.Visible;
                    // The preview segments are replaced by one stroke that is drawn into the
                    // bitmap.
                    inkPresenter1.Strokes.Clear();
                    InkPresenter ik = new InkPresenter();
                    Stroke _stroke = new Stroke(newPoints);
                    _stroke.DrawingAttributes.Color = pencol;
                    // Pen size is scaled by bairitu so the line is as thick on screen as the
                    // preview was at that zoom.
                    _stroke.DrawingAttributes.Width = penw*bairitu;
                    _stroke.DrawingAttributes.Height = penh*bairitu;
                    ik.Strokes.Add(_stroke);

                    double scale = this.transform.ScaleX;
                    // The offset is the image's displayed top-left corner, negated and scaled by
                    // bairitu. E.g. stpw 480, scale 2, TranslateX 100 and bwith 960 give bairitu 1
                    // and X = 480 - 240 - 100 = 140, so a touch at ink x 0 lands 140 pixels into
                    // the bitmap. Y uses 297, which is 30 less than the 327 in the pan limits,
                    // matching the +30 top in setimage.
                    wbmp.Render(ik, new TranslateTransform
                    {
                        X = (stpw*scale/2 - 240 - this.transform.TranslateX) * bairitu,
                        Y = (stph*scale/2  - 297- this.transform.TranslateY) * bairitu
                    });
                    wbmp.Invalidate();
                    image1.Source =
                        wbmp;
                }
                newPoints.Clear();
            }
            // Cleared in both modes, so the next drag must again start inside the band.
            movecheck = false;
        }

        
        private void GestureListener_Hold(object sender,Microsoft.Phone.Controls.GestureEventArgs e)
        {
            // In move mode, a hold returns to the fitted view.
            if (!drawcheck)
            {
                
                this.transform.TranslateX = this.transform.TranslateY = 0;
                this.transform.ScaleX = this.transform.ScaleY = 1;
            }
        }
        
        private void GestureListener_DoubleTap(object sender,Microsoft.Phone.Controls.GestureEventArgs e)
        {
            // In move mode, a double tap also returns to the fitted view.
            if (!drawcheck)
            {
                
                this.transform.ScaleX = this.transform.ScaleY = 1;

                this.transform.TranslateX = this.transform.TranslateY = 0;
            }
        }
        
        private void OnPinchStarted(object sender,PinchStartedGestureEventArgs e)
        {
            if (!drawcheck)
            {
                initialScale = this.transform.ScaleX;
            }
        }
        /// <summary>
        /// Pinchイベントハンドラ
        /// </summary>
        /// <param name="sender">イベントが発生したオブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnPinchDelta(object sender,PinchGestureEventArgs e)
        {
            if (!drawcheck)
            {

                double z;
                // The zoom never drops below 1, the fitted size, and has no upper limit. E.g.
                // initialScale 2 with a distance ratio of 0.4 gives 0.8, which is raised to 1.
                if ((initialScale * e.DistanceRatio) >= 1)
                {
                    z = initialScale * e.DistanceRatio;
                }
                else
                {
                    z = 1;
                }
                this.transform.ScaleX = this.transform.ScaleY = z;
                // The translation is clamped again with the same limits as in OnDragDelta, because
                // zooming out can open a gap at an edge.
                double x = this.transform.TranslateX;
                double y = this.transform.TranslateY;
                if ((240 - z * stpw / 2 + x) > stpx)
                {
                    this.transform.TranslateX = stpx - 240 + (z * stpw / 2);
                }
                if ((240 + z * stpw / 2 + x) < (stpx + stpw))
                {
                    this.transform.TranslateX = stpw + stpx - ((stpw * z) / 2) - 240;
                }
                if ((327 - z * stph / 2 + y) > stpy)
                {
                    this.transform.TranslateY = stpy - 327 + (z * stph / 2);
                }
                if ((327 + z * stph / 2 + y) < (stpy + stph))
                {
                    this.transform.TranslateY = stph + stpy - ((stph * z) / 2) - 327;
                }
            }
        }


        //元に戻す・戻る描画ボタン
                private void ellipse2_MouseEnter(object sender, MouseEventArgs e)
                                {
                                   // Black outline while touched, as feedback.
                                   ellipse2.Stroke = new SolidColorBrush(
                                       Colors.Black);
                                }

                private void ellipse2_MouseLeave(object sender, MouseEventArgs e)
                                {
                                    // Leaving the button toggles between the current drawing and
                                    // the copy from before the last stroke, as undo and redo; the
                                    // icon shows what the next press will do.
                                    ImageBrush ib = new ImageBrush();
                                    ellipse2.Stroke = new SolidColorBrush(
                                        Colors.White);

                                     
                                    if (backwbmp)
                                    {
                                        ib.ImageSource =
                                             new BitmapImage(new Uri("/HandPaint;component/Images/appbar.back.rest.png", UriKind.Relative));
                                        backwbmp = false;
                                        image1.Source = wbmp;
                                    }
                                    else
                                    {
                                        ib.ImageSource =
                                             new BitmapImage(new Uri("/HandPaint;component/Images/appbar.next.rest.png", UriKind.Relative));
                                        backwbmp = true;
                                        image1.Source = wbmp2;
                                    }
                                    ellipse2.Fill = ib;
                                     
                                }



                /// <summary>
                /// The bitmap is fitted inside the 480 by 594 area while keeping its aspect ratio.
                /// For example, a 960 by 600 photo gives scale = 0.5, which shows it at 480 by 300
                /// with a top of 147 + 30 = 177.
                /// </summary>
                private void setimage()
                {

                    //画像の大きさ調整

                    double scale;
                    // Takes the smaller ratio so both sides fit. The default 480 by 800 canvas
                    // gives 1 against 594/800 = 0.7425, so the image shows at 356.4 by 594 with
                    // left 61.8 and top 30.
                    if (( 480.0 / bwith) > (594.0 / bheight))
                    {
                        scale = 594.0 / bheight;
                    }
                    else
                    {
                        scale = 480.0 / bwith;
                    }
                       stpw = scale*bwith;
                        stph = scale*bheight;
                    //描画画像表示位置の調整
                    stpx = (480 - stpw) / 2;
                     stpy = (594 - stph) / 2+30;
                    image1.Width = stpw;
                    image1.Height = stph;                    
                    this.image1.SetValue(Canvas.LeftProperty, stpx);
                    this.image1.SetValue(Canvas.TopProperty, stpy);
                     

                }
    }
}
