namespace SecurityMonitorPro.Properties
{
    using System.Drawing;

    /// <summary>
    /// The program's images and icon. The original art is not available, so each one is a blank
    /// (transparent) placeholder of the size the program shows it at.
    /// </summary>
    public static class Resources
    {
        private static Bitmap Blank(int width = 16, int height = 16) => new Bitmap(width, height);

        /// <summary>Side image of the about dialog.</summary>
        public static Image SideBarImage => Blank(164, 314);

        /// <summary>The program's icon.</summary>
        public static Icon SecurityMonitorPro => Icon.FromHandle(Blank(32, 32).GetHicon());

        /// <summary>Log text of a media file that is a video; the member's own name.</summary>
        public static string EFuOUChmuI4() => nameof(EFuOUChmuI4);

        /// <summary>Log text of a media file that is a photo; the member's own name.</summary>
        public static string JQsOUIsbavH() => nameof(JQsOUIsbavH);

        public static Bitmap monitor_16 => Blank();
        public static Bitmap image_16 => Blank();
        public static Bitmap Red_Dot_16_x_16 => Blank();
        public static Bitmap image_3 => Blank();
        public static Bitmap flag_green_16 => Blank();
        public static Bitmap CameraDisconnect => Blank();
        public static Bitmap RestartCamera => Blank();
        public static Bitmap image_11 => Blank();
        public static Bitmap image_15 => Blank();
        public static Bitmap image_18 => Blank();
        public static Bitmap contents => Blank();
        public static Bitmap Website => Blank();
        public static Bitmap get_help => Blank();
        public static Bitmap _0aab => Blank();
        public static Bitmap _5a842c9fd64435089ef166ec1c9305612792b216 => Blank();
        public static Bitmap bullet_go => Blank();
        public static Bitmap layoutAuto => Blank();
        public static Bitmap layoutOneOne => Blank();
        public static Bitmap layoutTwoTwo => Blank();
        public static Bitmap layoutThreeThree => Blank();
        public static Bitmap layoutFourFour => Blank();
        public static Bitmap layoutFiveFive => Blank();
        public static Bitmap layoutPip => Blank();
        public static Bitmap layoutBasicsOneTwo => Blank();
        public static Bitmap layoutOneThreeFour => Blank();
        public static Bitmap layoutOneSix => Blank();
        public static Bitmap layoutOne2LargeSix => Blank();
        public static Bitmap layout_eight => Blank();
        public static Bitmap layout_twelve => Blank();
        public static Bitmap layout_fifteen => Blank();
        public static Bitmap layout_twentyfour => Blank();
        public static Bitmap _5acc0c4322c4f4a17421fc8c322f966ebcd325e8 => Blank();
        public static Bitmap start => Blank();
        public static Bitmap lock_2 => Blank();
        public static Bitmap CalculatorIcon => Blank();
        public static Bitmap find => Blank();
        public static Bitmap music => Blank();
        public static Bitmap document_find => Blank();
        public static Bitmap View_Full_Screen => Blank();
        public static Bitmap send => Blank();
        public static Bitmap Help => Blank();
        public static Bitmap Shut_Down => Blank();
    }
}
