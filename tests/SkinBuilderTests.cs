using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.WindowsCE.Forms;
using NUnit.Framework;
using ScreenOrientation = Microsoft.WindowsCE.Forms.ScreenOrientation;

namespace SkinBuilder.Tests
{
    // Form1 runs in this process, under Xvfb, with the registry of MONO_REGISTRY_PATH filled by
    // the settings stand-in.
    [TestFixture]
    public class SkinBuilderTests
    {
        static readonly string Build = Path.GetDirectoryName(typeof(Form1).Assembly.Location);
        /// <summary>
        /// This is a JPEG, so colours come back only roughly, which is why Hue compares channels by
        /// ratio instead of exact values.
        /// </summary>
        static readonly string Picture = Path.Combine(Path.GetTempPath(), "skinbuilder-quarters.jpg");
        Form1 form;

        // The picture's quarters: red and blue above, green and yellow below.
        [TestFixtureSetUp]
        public void DrawPicture()
        {
            using (Bitmap quarters = new Bitmap(480, 640))
            using (Graphics g = Graphics.FromImage(quarters))
            {
                g.FillRectangle(Brushes.Red, 0, 0, 240, 320);
                g.FillRectangle(Brushes.Blue, 240, 0, 240, 320);
                g.FillRectangle(Brushes.Green, 0, 320, 240, 320);
                g.FillRectangle(Brushes.Yellow, 240, 320, 240, 320);
                quarters.Save(Picture, ImageFormat.Jpeg);
            }
        }

        [TearDown]
        public void CloseAndRemoveStrips()
        {
            // Save and Cancel dispose the form themselves, so it is disposed here only if it is
            // still open.
            if (form != null && !form.IsDisposed)
                form.Dispose();
            // Takes the quit that Save and Cancel post, which would end the next test's boxes.
            Application.DoEvents();
            // S?.png matches one character after S, which covers the strips S1 to S3.
            foreach (string strip in Directory.GetFiles(Build, "S?.png"))
                File.Delete(strip);
        }

        void Settings(params string[] arguments)
        {
            // Passing false lets the first test delete a key that does not exist yet without an
            // exception.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\PocketShield", false);
            // Main takes one string array, so the arguments are wrapped as its single parameter,
            // and a first argument becomes TEMPL; running in this process writes the registry that
            // Form1 reads.
            Assembly.LoadFrom(Path.Combine(Build, "pckshdControler.exe")).EntryPoint.Invoke(null, new object[] { arguments });
        }

        void Open()
        {
            form = new Form1();
            form.Show();
            Application.DoEvents();
        }

        T Control<T>(string name) where T : Control
        {
            // The string indexer looks only among the form's direct children, matches names
            // ignoring case and gives null for a missing name; a control of another type makes the
            // cast throw.
            return (T)form.Controls[name];
        }

        // Runs the action while each modal box that it shows is answered: the picker takes the
        // file, any other box is closed. Returns the boxes' titles.
        static List<string> Answer(string file, Action action)
        {
            List<Form> answered = new List<Form>();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 200;
            timer.Tick += delegate
            {
                // Takes the first open form that is neither Form1 nor already answered, so each
                // box is handled once even if it is still open at the next tick.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is Form1) && !answered.Contains(f));
                if (box == null)
                    return;
                answered.Add(box);
                // The picker's form is recognised by this type name: the path goes into its
                // editable combo box and Open is clicked.
                if (box.GetType().Name == "DialogForm")
                {
                    box.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                    box.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
                }
                else
                    box.Close();
            };
            timer.Start();
            // The timer's ticks run inside the modal loop that the action enters; if the action
            // shows no box, the list stays empty.
            action();
            timer.Dispose();
            return answered.Select(box => box.Text).ToList();
        }

        // Ticks the background box as a tap does, with the picker answered.
        List<string> TickBackground(string file)
        {
            CheckBox bg = Control<CheckBox>("bg");
            // CheckBox has no public PerformClick, so the protected OnClick is invoked instead;
            // the virtual call reaches CheckBox's own override.
            return Answer(file, () => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bg, new object[] { EventArgs.Empty }));
        }

        static Bitmap Strip(int number)
        {
            using (FileStream file = File.OpenRead(Path.Combine(Build, "S" + number + ".png")))
                return new Bitmap(file);
        }

        static void AssertSaved(int[] heights, int[] classicBackgroundBattery)
        {
            for (int i = 0; i < 3; i++)
                using (Bitmap strip = Strip(i + 1))
                    Assert.AreEqual(new Size(480, heights[i]), strip.Size);
            // Stored values are compared in the order CLASSIC, BG, BATT.
            Assert.AreEqual(classicBackgroundBattery, new[] { Stored("CLASSIC"), Stored("BG"), Stored("BATT") });
        }

        static string Hue(Bitmap strip, int x, int y)
        {
            Color c = strip.GetPixel(x, y);
            if (c.A == 0) return "none";
            // A channel more than twice both others names the hue; yellow, with red and green
            // alike, falls through to Color's text, which also shows the actual value in a failure
            // message.
            if (c.R > 2 * c.G && c.R > 2 * c.B) return "red";
            if (c.G > 2 * c.R && c.G > 2 * c.B) return "green";
            if (c.B > 2 * c.R && c.B > 2 * c.G) return "blue";
            return c.ToString();
        }

        static int Stored(string name)
        {
            using (RegistryKey settings = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\PocketShield"))
                return Convert.ToInt32(settings.GetValue(name));
        }

        [Test]
        public void LoadLabelsAndTurnsTheScreenAndCancelWritesNothing()
        {
            Settings();
            Open();
            Assert.AreEqual("Zoom", Control<Label>("lbscale").Text);
            Assert.AreEqual("Picture...", Control<Button>("btnBG").Text);
            Assert.AreEqual("Save", Control<Button>("btnSave").Text);
            // The screen stays turned while the form is open and turns back to Angle0 once the
            // form closes.
            Assert.AreEqual(ScreenOrientation.Angle270, SystemSettings.ScreenOrientation);
            Assert.IsNotNull(Control<PictureBox>("prev").Image);

            Control<Button>("btnCancel").PerformClick();
            Assert.IsTrue(form.IsDisposed);
            Assert.AreEqual(ScreenOrientation.Angle0, SystemSettings.ScreenOrientation);
            Assert.IsFalse(File.Exists(Path.Combine(Build, "S1.png")));
        }

        [Test]
        public void LoadStopsWithoutLabels()
        {
            Settings();
            // Spelt as the load opens it: Mono's registry keeps a key open under each spelling.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\PocketShield\SkinLoc\");
            // Starting from Angle0, an unchanged orientation afterwards shows that the load
            // stopped before turning the screen.
            SystemSettings.ScreenOrientation = ScreenOrientation.Angle0;
            // Mono hands the Load handler's exception to Show's caller, or reports it and drops the form.
            try { Open(); } catch (Exception) { }
            Assert.AreEqual(ScreenOrientation.Angle0, SystemSettings.ScreenOrientation);
        }

        [Test]
        public void SaveClassic()
        {
            Settings();
            Open();
            Control<Button>("btnSave").PerformClick();
            // The bottom strip holds the rest of the 640 rows, or of the HD screen's 800 (make test runs this on both).
            AssertSaved(new[] { 100, 200, Screen.PrimaryScreen.Bounds.Width == 640 ? 340 : 500 }, new[] { 1, 0, 1 });
            Assert.AreEqual(ScreenOrientation.Angle0, SystemSettings.ScreenOrientation);
        }

        [Test]
        public void SaveSplitNeedsABackground()
        {
            Settings();
            Open();
            Control<RadioButton>("opsplit").PerformClick();
            // Saving the split layout without a background shows exactly one box, answered by
            // closing it, and writes neither strips nor CLASSIC.
            Assert.AreEqual(1, Answer(null, () => Control<Button>("btnSave").PerformClick()).Count, "no warning");
            Assert.IsFalse(File.Exists(Path.Combine(Build, "S1.png")));
            Assert.IsNull(Registry.LocalMachine.OpenSubKey(@"SOFTWARE\PocketShield").GetValue("CLASSIC"));

            TickBackground(Picture);
            Control<Button>("btnSave").PerformClick();
            // The split strips add up to the picture's 640 rows: 100 + 437 + 103.
            AssertSaved(new[] { 100, 437, 103 }, new[] { 0, 1, 1 });
        }

        [Test]
        public void BackgroundIsMovedByTheUnit()
        {
            Settings();
            Open();
            TickBackground(Picture);
            // Net 20 pixels (the fourth unit) left and up: three buttons each way would show as 60.
            foreach (string arrow in new[] { "btLeft", "btLeft", "btRight", "btUp", "btUp", "btDown" })
                Control<Button>(arrow).PerformClick();
            Control<Button>("btnSave").PerformClick();
            using (Bitmap top = Strip(1))
            {
                // Moving 20 pixels left puts the border between red and blue at column 220,
                // between the columns 200 and 225 tested here.
                Assert.AreEqual("red", Hue(top, 200, 50));
                Assert.AreEqual("blue", Hue(top, 225, 50));
            }
            using (Bitmap middle = Strip(2))
            {
                // The middle strip starts at canvas row 100, so its row 190 is canvas row 290,
                // above where red ends at 320 − 20 = 300.
                Assert.AreEqual("red", Hue(middle, 100, 190));
                Assert.Less(middle.GetPixel(100, 190).R, 128, "no smoked bar");
            }
            using (Bitmap bottom = Strip(3))
                Assert.AreEqual("green", Hue(bottom, 100, 10));
        }

        [Test]
        public void BackgroundIsZoomedOut()
        {
            Settings();
            Open();
            TickBackground(Picture);
            PictureBox prev = Control<PictureBox>("prev");
            Image before = prev.Image;
            Control<TrackBar>("size").Value = 50;
            // The preview is replaced later, so messages are pumped for up to 5 seconds until its
            // image changes.
            for (int i = 0; i < 50 && prev.Image == before; i++)
            {
                Thread.Sleep(100);
                Application.DoEvents();
            }
            Control<Button>("btnSave").PerformClick();
            // The half-size picture stands in the middle: canvas columns 120 to 360, rows 160 to 480.
            using (Bitmap bottom = Strip(3))
            {
                // Bottom row 50 is canvas row 350, inside the green quarter at columns 120 to 240
                // and rows 320 to 480; column 100 lies left of the picture.
                Assert.AreEqual("green", Hue(bottom, 130, 50));
                Assert.AreEqual("none", Hue(bottom, 100, 50));
            }
        }

        [Test]
        public void BackgroundOtherThanJpgOrGifIsRefused()
        {
            Settings();
            Open();
            string png = Path.ChangeExtension(Picture, ".png");
            // The .png copy holds JPEG data, so only the file name differs from the accepted
            // picture.
            File.Copy(Picture, png, true);
            CollectionAssert.Contains(TickBackground(png), "Bad extension");
            Control<Button>("btnSave").PerformClick();
            using (Bitmap top = Strip(1))
                Assert.AreEqual("none", Hue(top, 100, 50));
        }

        [Test]
        public void TemplateGivesTheBackground()
        {
            // The template folder s/test beside the build holds the picture as Default.jpg, and
            // the settings argument test stores its name as TEMPL.
            string template = Path.Combine(Build, "s/test");
            Directory.CreateDirectory(template);
            File.Copy(Picture, Path.Combine(template, "Default.jpg"), true);
            try
            {
                Settings("test");
                // The template has no clock or alert glyphs: the preview fails, and says so.
                Assert.AreEqual(1, Answer(null, Open).Count, "missing glyphs not reported");
                Assert.IsTrue(Control<CheckBox>("bg").Checked);
                Control<Button>("btnSave").PerformClick();
                using (Bitmap top = Strip(1))
                    Assert.AreEqual("blue", Hue(top, 300, 50));
            }
            finally
            {
                // Removed even when the test fails, so later tests find no template.
                Directory.Delete(template, true);
            }
        }
    }
}
