/*
 * Builds a skin image on a Windows CE device by scaling and panning a chosen background onto a
 * 480-wide canvas, alpha-blending darkened bars over it in a classic or split layout, and showing
 * it as a three-quarter-size preview. Form1_Load reads the localized labels and the template name
 * from the registry, picks the canvas height from the screen width, then calls draw. Every control
 * handler changes shared state (background bitmap, zoom, pan offsets, layout options) and calls
 * draw again. Saving writes the layout flags to the registry, cuts FINAL into three PNG strips
 * next to the executable, restores portrait orientation and exits.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using HartleyCF;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace SkinBuilder
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// The preview is 360 by H, which is three quarters of the 480 by Hreal canvas (640 gives
        /// 480, 800 gives 600), so the whole canvas fits the picture box.
        /// </summary>
        private const int W = 360;
        private int H = 480;
        
        private Bitmap backImage;
        private Graphics gxBuffer;
        /// <summary>
        /// bgwidth and bgHeight are the pixel size of backImage; Hreal is the full canvas height,
        /// either 640 or 800.
        /// </summary>
        private  int bgwidth,bgHeight,Hreal;
        /// <summary>
        /// Pan offsets in source-image pixels, added to the centered source window in draw; the
        /// arrow buttons change them by the unit step.
        /// </summary>
        private int offsetTop,offsetLeft;
        private Bitmap canvas;
        private Bitmap smoked;
        /// <summary>
        /// Copy of the canvas taken before the battery level, clock and icons are painted;
        /// btnsave_Click slices this bitmap into the saved strips.
        /// </summary>
        private Bitmap FINAL;
        private string warnExt="",warnSplit="";
        private string path;
        /// <summary>
        /// True while a delayed redraw from the zoom slider is pending, so slider moves in that
        /// window start no further threads.
        /// </summary>
        private bool scaling;
        /// <summary>
        /// Template folder name under "s/" next to the executable; empty when the registry has no
        /// TEMPL value.
        /// </summary>
        private string TEMPL="";
        private delegate void simpledelegate();

        [DllImport("coredll.dll")]
        public static extern int AlphaBlend(IntPtr hdcDest,int xDest, int yDest, int cxDest, int cyDest, IntPtr hdcSrc, int xSrc, int ySrc, int cxSrc, int cySrc,BlendFunction blendFunction);
        /// <summary>
        /// Field order matches the Windows BLENDFUNCTION layout, four bytes passed by value to
        /// AlphaBlend.
        /// </summary>
        public struct BlendFunction{
            public byte BlendOp;
            public byte BlendFlags;
            public byte SourceConstantAlpha;
            public byte AlphaFormat;
        }
        /// <summary>
        /// AC_SRC_ALPHA would make AlphaBlend use per-pixel source alpha; DrawAlpha passes 0, so
        /// only the constant alpha applies.
        /// </summary>
        public enum AlphaFormat : byte{
	        AC_SRC_ALPHA = 0x01
        }
        public enum SourceConstantAlpha: byte{
        	Transparent = 0x00,
        	Opaque = 0xFF
        }
        
        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Localized control texts and the two warning messages come from this key, so labels
            // follow whatever language is installed there.
            RegistryKey lng = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\PocketShield\SkinLoc\");
            this.lbscale.Text=lng.GetValue("lbScale").ToString();
            this.lbMove.Text=lng.GetValue("lbMove").ToString();
            this.opclassic.Text=lng.GetValue("opclassic").ToString();
            this.opsplit.Text=lng.GetValue("opsplit").ToString();
            this.btnBG.Text=lng.GetValue("btnBG").ToString();
            this.opBattery.Text=lng.GetValue("opBattery").ToString();
            this.btnSave.Text=lng.GetValue("mnuSave").ToString();
            this.btnCancel.Text=lng.GetValue("mnuCancel").ToString();
            
            warnExt=lng.GetValue("warnExt").ToString();
            warnSplit=lng.GetValue("warnSplit").ToString();
            lng=Registry.LocalMachine.OpenSubKey(@"SOFTWARE\PocketShield\");
            TEMPL=lng.GetValue("TEMPL","").ToString();
            lng.Close();
            // The form works in landscape; both exit paths set Angle0 back before quitting.
            Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation = Microsoft.WindowsCE.Forms.ScreenOrientation.Angle270;
            path = System.Reflection.Assembly.GetExecutingAssembly().Location;
            // Keeps the trailing separator so file names can be appended directly to path.
            path = path.Substring(0, path.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1);
            	this.unit.SelectedIndex=3;
                smoked=new Bitmap(path+"smokedbar.jpg");
                // A 640-wide screen selects the 480x640 canvas; any other width selects 480x800
                // and the "HD" template image.
                if (Screen.PrimaryScreen.Bounds.Width==640)
                {
                	H=480;
                	Hreal=640;
                }
                else
                {
                	H=600;
                	Hreal=800;
                }
                // Starts from a blank canvas-sized background, which the template image replaces
                // only if it loads; a failed load leaves the blank one and bg unchecked.
                backImage = new Bitmap(480,Hreal);
                bgwidth=480;
                bgHeight=Hreal;
                if (TEMPL!="")
                {
	                try{
	                	backImage=new Bitmap(path+"s/"+TEMPL+"/Default"+((H==600)?"HD":"")+".jpg");
	                	bgwidth=backImage.Width;
	                    bgHeight=backImage.Height;
	                    bg.Checked=true;
	                }catch{}
                }
                draw();
        }
       
        private	void draw(){
          
            try{
             // The slider runs from 10 to 100, so s is 0.1 to 1.0 and the source window is 480/s
             // wide, between 480 and 4800 pixels.
             double s=((double)size.Value/100);
            canvas = new Bitmap(480, Hreal);
            gxBuffer = Graphics.FromImage(canvas);
            int deltaLeft=Convert.ToInt32((bgwidth-480/s)/2);
            // Offsets center the 480/s-wide source window on the picture: at s=1 a 960-wide image
            // gives deltaLeft=(960-480)/2=240. Pan offsets are added on top with no clamping.
            int deltaTop=Convert.ToInt32((bgHeight-Hreal/s)/2);
            gxBuffer.DrawImage(backImage,new Rectangle(0,0,480,Hreal),new Rectangle(deltaLeft+offsetLeft,deltaTop+offsetTop,(int)(480/s),(int)(Hreal/s)),GraphicsUnit.Pixel);
            
            // Classic puts one smoked bar at y=100; split puts bars at the top and bottom, the
            // bottom one lifted 3 pixels when the battery strip is on.
            if (bg.Checked)
            {
                if (opclassic.Checked){
                    DrawAlpha(gxBuffer,smoked,170, 0, 100 );
                } else {
                    using (Bitmap top = new Bitmap(path+"smokedbartop.jpg"), bot = new Bitmap(path+"smokedbarbot.jpg")){
                        DrawAlpha(gxBuffer,top,170, 0, 0 );
                        DrawAlpha(gxBuffer,bot,170, 0, Hreal-100-(opBattery.Checked?3:0) );
                    }
                    if (opBattery.Checked){
                        // A black 3-pixel strip blended under the bottom bar, where draw later
                        // paints the battery level in the preview.
                        Bitmap bat = new Bitmap(480, 3);
                        Graphics gx = Graphics.FromImage(bat);
                        gx.FillRectangle(new SolidBrush(Color.Black), 0, 0, 480, 3);
                        gx.Dispose();
                        DrawAlpha(gxBuffer,bat,170,0,Hreal-3);
                        bat.Dispose();
                    }
                }
            }
            // FINAL is snapshotted here, so the battery level, clock and icons drawn below never
            // reach the saved strips.
            if (FINAL != null) FINAL.Dispose();
            FINAL = new Bitmap(canvas);

            if (opBattery.Checked){
                Bitmap batteryLevel = new Bitmap(480, 3);
                using (Graphics gx = Graphics.FromImage(batteryLevel)){
                    // Preview battery level: 400 of 480 pixels green, the rest gray, blended at
                    // alpha 100.
                    gx.FillRectangle(new SolidBrush(Color.Green), 0, 0, 400, 3);
                    gx.FillRectangle(new SolidBrush(Color.Gray), 400, 0, 480, 3);
                }
                DrawAlpha(gxBuffer,batteryLevel,100,0,Hreal-3);
                batteryLevel.Dispose();
            }
            
            
            {
                ImageAttributes imattr = new ImageAttributes();
                // Black is keyed out, so the dark backgrounds of the glyph and icon images let the
                // skin show through.
                imattr.SetColorKey(Color.Black, Color.Black);
                {
                    // Five glyph images are laid left to right at x 0, 56, 112, 132 and 188 inside
                    // a 244x86 block.
                    Bitmap clock = new Bitmap(244, 86);
                    using (Graphics g = Graphics.FromImage(clock)){
                        using (Bitmap glyph = new Bitmap(path + "s/" + TEMPL + "/1.jpg")) g.DrawImage(glyph, 0, 3);
                        using (Bitmap glyph = new Bitmap(path + "s/" + TEMPL + "/2.jpg")) g.DrawImage(glyph, 56, 3);
                        using (Bitmap glyph = new Bitmap(path + "s/" + TEMPL + "/10.jpg")) g.DrawImage(glyph, 112, 3);
                        using (Bitmap glyph = new Bitmap(path + "s/" + TEMPL + "/3.jpg")) g.DrawImage(glyph, 132, 3);
                        using (Bitmap glyph = new Bitmap(path + "s/" + TEMPL + "/4.jpg")) g.DrawImage(glyph, 188, 3);
                    }
                    {
                        Bitmap information = new Bitmap(244, 90);
                        using (Graphics g = Graphics.FromImage(information)){
                            using (Bitmap glyph = new Bitmap(path + "s/" + TEMPL + "/icSMS.jpg")) g.DrawImage(glyph, 0, 0);
                            using (Bitmap glyph = new Bitmap(path + "s/" + TEMPL + "/icMiss.jpg")) g.DrawImage(glyph, 122, 0);
                        }
                        // Classic places the clock and icons in the upper middle; split moves the
                        // clock to the top bar and the icons onto the bottom bar.
                        if (opclassic.Checked){
                            gxBuffer.DrawImage(clock, new Rectangle(120, 110, 244, 86), 0, 0, 244, 86, GraphicsUnit.Pixel, imattr);
                            gxBuffer.DrawImage(information, new Rectangle(140, 200, 244, 90), 0, 0, 244, 90, GraphicsUnit.Pixel, imattr);
                        } else {
                            gxBuffer.DrawImage(clock, new Rectangle(120, 8, 244, 86), 0, 0, 244, 86, GraphicsUnit.Pixel, imattr);
                            gxBuffer.DrawImage(information, new Rectangle(140, Hreal-100-(opBattery.Checked?3:0), 244, 90), 0, 0, 244, 90, GraphicsUnit.Pixel, imattr);
                        }
                        
                        {
                            Bitmap preview = new Bitmap(W, H);
                            gxBuffer.Dispose();
                            gxBuffer = Graphics.FromImage(preview);
                            gxBuffer.DrawImage(canvas, new Rectangle(0, 0, W, H), new Rectangle(0, 0, 480, Hreal), GraphicsUnit.Pixel);

                            // The old preview is disposed only after the new one is assigned, so
                            // the picture box never holds a disposed image.
                            Image shown = prev.Image;
                            prev.Image = preview;
                            gxBuffer.Dispose();
                            if (shown != null) shown.Dispose();
                            canvas.Dispose();
                            clock.Dispose();
                            information.Dispose();
                            
                        }
                    }
                }
            }
            }catch(Exception ex){GC.Collect(); MessageBox.Show(ex.Message);}
        }

        private void bgbtn_Click(object sender, EventArgs e) {
            OpenFileDlg ofd = new OpenFileDlg();
            if ( ofd.ShowDialog() == DialogResult.OK){
                // The extension check is case-insensitive; offsets are kept, so a new picture
                // opens with the previous pan.
                if (ofd.FileName.ToLower().EndsWith(".jpg") || ofd.FileName.ToLower().EndsWith(".gif")){
                    backImage = new Bitmap(ofd.FileName);
                    bgwidth=backImage.Width;
                    bgHeight=backImage.Height;
                    draw();
                  
                } else {
                    MessageBox.Show(warnExt,"Bad extension");
                }
            }
        }
       
        private void size_ValueChanged(object sender, EventArgs e)
        {
            // Debounces the slider: the first change starts a 2-second wait, and later changes
            // only move the slider because draw reads size.Value when it finally runs.
            if (!scaling)
            {
                System.Threading.Thread th = new System.Threading.Thread(trscale);
                scaling=true;
                th.Start();
            }  
           
        }
        private void trscale(){
            System.Threading.Thread.Sleep(2000);
            // BeginInvoke runs scale on the UI thread, which draw needs because it touches
            // controls.
            BeginInvoke(new simpledelegate(scale));
        }
        private void scale(){
            draw();
            // Cleared only after the redraw, so a slider change during draw is absorbed into it.
            scaling=false;
        }
        private void btUp_Click(object sender, EventArgs e)
        {
            // Raising offsetTop moves the source window down, so the picture slides up. The step
            // is in source pixels: 10 at s=0.5 shifts the canvas 5 pixels.
            offsetTop += Convert.ToInt32(unit.Text);
            draw(); 
        }

        private void btDown_Click(object sender, EventArgs e)
        {
            offsetTop -= Convert.ToInt32(unit.Text);
            draw();
        }

        private void btLeft_Click(object sender, EventArgs e)
        {
            offsetLeft += Convert.ToInt32(unit.Text);
            draw(); 
        }

        private void btRight_Click(object sender, EventArgs e)
        {
            offsetLeft -= Convert.ToInt32(unit.Text);
            draw();
        }

        private void batt_CheckStateChanged(object sender, EventArgs e)
        {
            draw();
        }
        
        /// <summary>
        /// Blends the whole image onto gx at (x,y) with a constant opacity transp out of 255, for
        /// example 170 gives about two thirds. Both device contexts are released before the
        /// Graphics objects are used or disposed again.
        /// </summary>
        private void DrawAlpha(Graphics gx, Bitmap image, byte transp, int x, int y){

        	using ( Graphics gxAlpha = Graphics.FromImage(image) ){
                IntPtr hdcGraph = gx.GetHdc();
                IntPtr hdcImage = gxAlpha.GetHdc();
                BlendFunction blendFunction;
			
				blendFunction.BlendOp = 0; //AC_SRC_OVER
				blendFunction.BlendFlags = 0; 
				blendFunction.SourceConstantAlpha = transp; //Opaque = 0XFF Transparent =  0X00
				blendFunction.AlphaFormat = 0; //AC_SRC_ALPHA = 0x01
        		AlphaBlend( hdcGraph,x,y,image.Width,image.Height, hdcImage,0,0,image.Width,image.Height,blendFunction );
                gx.ReleaseHdc(hdcGraph);
                gxAlpha.ReleaseHdc(hdcImage);
            }
        }

        /// <summary>
        /// Close alone does not end the program here, so orientation is restored and
        /// Application.Exit is called explicitly.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
            Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation = Microsoft.WindowsCE.Forms.ScreenOrientation.Angle0;
            System.Windows.Forms.Application.Exit();
        }

        private void btnsave_Click(object sender, EventArgs e)
        {

        // Split layout requires the bars, so saving is refused until bg is checked.
        if (opsplit.Checked && !bg.Checked)
            {
                MessageBox.Show(warnSplit);
            }
        else
            {
                //Salvo stato
                RegistryKey settings = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\PocketShield\");
                settings.SetValue("CLASSIC",Convert.ToInt16((opclassic.Checked)?1:0));
                settings.SetValue("BG", Convert.ToInt16(bg.Checked ? 1 : 0));
                settings.SetValue("BATT", Convert.ToInt16(opBattery.Checked ? 1 : 0));
                settings.Close();
                
                Bitmap dest;
                int h = 0;
                int hf = 100;
                //top
                dest = new Bitmap(480, hf);
                Graphics gxdst = Graphics.FromImage(dest);
                // Copies rows h to h+hf of FINAL into the strip. In split mode the third strip
                // starts at Hreal-103 with the battery strip on, exactly where the bottom bar was
                // drawn.
                gxdst.DrawImage(FINAL, 0, 0, new Rectangle(0, h, 480, hf), GraphicsUnit.Pixel);
                dest.Save(path + "S1.png", ImageFormat.Png);
                gxdst.Dispose();
                dest.Dispose();
                h += hf;
                // Strip heights must add up to Hreal. Classic gives 100, 200 and Hreal-300. Split
                // gives 100, Hreal-203 and 103 with the battery bar on.
                hf = opclassic.Checked ? 200 : Hreal - 200 - (opBattery.Checked ? 3 : 0);
                //middle
                dest = new Bitmap(480, hf);
                gxdst = Graphics.FromImage(dest);
                gxdst.DrawImage(FINAL, 0, 0, new Rectangle(0, h, 480, hf), GraphicsUnit.Pixel);
                dest.Save(path + "S2.png", ImageFormat.Png);
                gxdst.Dispose();
                dest.Dispose();
                h += hf;
                hf = opclassic.Checked ? Hreal - 300 : 100+(opBattery.Checked ? 3 : 0);
                //bottom
                dest = new Bitmap(480, hf);
                gxdst = Graphics.FromImage(dest);
                gxdst.DrawImage(FINAL, 0, 0, new Rectangle(0, h, 480, hf), GraphicsUnit.Pixel);
                dest.Save(path + "S3.png", ImageFormat.Png);
                gxdst.Dispose();
                dest.Dispose();
                Close();
                Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation = Microsoft.WindowsCE.Forms.ScreenOrientation.Angle0;
                System.Windows.Forms.Application.Exit();
                
            }
        }

        /// <summary>
        /// The two radio buttons toggle together, so this one handler redraws for both layout
        /// choices.
        /// </summary>
        private void opclassic_CheckedChanged(object sender, EventArgs e)
        {
            draw();
        }
        private void bg_Click(object sender, EventArgs e)
        {
            // Click is raised after the box toggles, so these controls follow the new state, and
            // checking it opens the picture chooser at once.
            btnBG.Enabled= bg.Checked;
            size.Enabled = bg.Checked;
            btDown.Enabled = bg.Checked;
            btLeft.Enabled = bg.Checked;
            btRight.Enabled = bg.Checked;
            btUp.Enabled = bg.Checked;
            if (bg.Checked)
            {
                bgbtn_Click(sender,e);
            }
        }
      

    }
}
