namespace Cameras.Settings
{
    using System;
    using System.Drawing;

    /// <summary>
    /// Rotation and flip applied to a camera's frames.
    /// </summary>
    public interface IRotationSettings : ICloneable
    {
        RotateFlipType RotateFlip { get; set; }
    }
}
