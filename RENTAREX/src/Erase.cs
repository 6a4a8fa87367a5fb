/*
 * Records one erased rectangle and undoes it. A SingleFrame erase lives in its own file's
 * erasedAreas and undoStack, a MultiFrame one in those of every file in the series. Undoing
 * removes it from the matching lists and then asks the series viewers to refresh.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace RENTAREX
{
    public class Erase : IUndoable
    {
        public Rectangle area;
        /// <summary>
        /// PixelDataElement.ClearAreas reads -1 as frame 0.
        /// </summary>
        public int multiFrameIndex;
        private DICOM_File _image;

        public readonly Style EraseStyle;

        public Erase(Rectangle rectangle, int multiFrameIndex, DICOM_File image, Style eraseStyle)
        {
            area = rectangle;
            this.multiFrameIndex = multiFrameIndex;
            _image = image;
            EraseStyle = eraseStyle;
        }
        public void Undo()
        {
            switch (EraseStyle)
            {
                case Style.SingleFrame:
                    _image.erasedAreas.Remove(this);
                    _image.undoStack.Remove(this);
                    break;
                case Style.MultiFrame:
                    foreach (var image in _image.Series.Files)
                    {
                        image.erasedAreas.Remove(this);
                        image.undoStack.Remove(this);
                    }
                    break;
                default:
                    throw new Exception("Unknown Erase Style!");
            }
            _image.Series.OnUpdateViewers?.Invoke();
        }
        public enum Style
        {
            SingleFrame,
            MultiFrame,
        }
    }
}
