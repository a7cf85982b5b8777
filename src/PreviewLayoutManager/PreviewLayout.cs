namespace PreviewLayoutManager
{
    /// <summary>
    /// The grid the preview panel lays camera windows out in, named columns by rows. The older
    /// names the main window still uses stand for the same grids.
    /// </summary>
    public enum PreviewLayout
    {
        OneByOne,
        TwoByOne,
        ThreeByOne,
        TwoByTwo,
        ThreeByTwo,
        TwoByThree,
        FourByTwo,
        ThreeByThree,
        FiveByTwo,
        FourByThree,
        SevenByTwo,
        FourByFour,
        FiveByFour,
        SixByFour,
        EightByFour,
        Symmetric = OneByOne,
        SingleH = OneByOne,
        L1_1 = OneByOne,
        Traditional = TwoByOne,
        Jpeg3Vl2R = TwoByOne,
        Asymmetric = ThreeByOne,
        Jpeg3Hl1 = ThreeByOne,
        SixByMonoRow = ThreeByTwo
    }
}
