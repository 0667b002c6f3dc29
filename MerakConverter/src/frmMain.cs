/*
 * Defines the wizard's main form and the types that drive it. A WizardFrame pairs a page control
 * with its button states, progress text and progress label. WizardFrameCollection keeps the frames
 * in order with a current index; the form asks it to move next or back, then shows the page it
 * returns. When FrameMask is above zero, moves skip any frame whose ID list lacks that value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MerakConverter
{
    public partial class frmMain : Form
    {
        public frmMain()
        {
            InitializeComponent();
        }

        
    }

    public class WizardButtonState
    {
        public string text = "";
        public bool enabled = true;
        public bool visible = true;

        public WizardButtonState(string text, bool enabled, bool visible)
        {
            this.text = text;
            this.enabled = enabled;
            this.visible = visible;
        }

        /// <summary>
        /// Each property builds a new instance, so every WizardButtonStates object starts with its
        /// own states; frames share states only when given the same WizardButtonStates.
        /// </summary>
        public static WizardButtonState Next
        {
            get { return new WizardButtonState("&Next >", true, true); }
        }
        public static WizardButtonState Back
        {
            get { return new WizardButtonState("< &Back", true, true); }
        }
        public static WizardButtonState Restart
        {
            get { return new WizardButtonState("Restart", true, true); }
        }
        public static WizardButtonState Cancel
        {
            get { return new WizardButtonState("Cancel", true, true); }
        }


    }

    public class WizardButtonStates
    {
        public WizardButtonState nextButtonState = WizardButtonState.Next;
        public WizardButtonState backButtonState = WizardButtonState.Back;
        public WizardButtonState restartButtonState = WizardButtonState.Restart;
        public WizardButtonState cancelButtonState = WizardButtonState.Cancel;
    }

    public class WizardFrame
    {
        private WizardPages.wizBase control;
        private WizardButtonStates buttonStates;
        
        public WizardPages.wizBase Control
        {
            get { return control; }
        }
        public WizardButtonStates ButtonStates
        {
            get { return buttonStates; }
        }

        public WizardFrame(WizardPages.wizBase control, WizardButtonStates buttonStates, string progressText)
            : this(control, buttonStates, new int[0], progressText)
        {
        }

        public int[] frameIDs = new int[0];
        public string progressText = "";
        public WizardFrame(WizardPages.wizBase control, WizardButtonStates buttonStates, int[] frameIDs, string progressText)
        {
            this.control = control;
            this.buttonStates = buttonStates;
            this.frameIDs = frameIDs;
            this.progressText = progressText;
        }

        /// <summary>
        /// A frame is kept only if the mask is one of its IDs. With frameIDs {1, 2}, mask 2 keeps
        /// it and mask 3 masks it out. Frames built without IDs are masked out for any positive
        /// mask.
        /// </summary>
        public bool IsMaskedOut(int mask)
        {
            for (int i = 0; i < frameIDs.Length; i++)
            {
                if (frameIDs[i] == mask)
                {
                    return false;
                }
            }
            return true;
        }

        public System.Windows.Forms.Label progressControl;
    }

    public class WizardFrameCollection
    {
        public List<WizardFrame> wizardFrameList = new List<WizardFrame>();
        public int restartIndex = 0;

        private int index = 0;

        /// <summary>
        /// Zero turns skipping off; Restart resets it to zero.
        /// </summary>
        private int frameMask = 0;

        public int FrameMask
        {
            get { return frameMask; }
            set { frameMask = value; }
        }

        public void Add(WizardFrame frame)
        {
            wizardFrameList.Add(frame);
        }
        /// <summary>
        /// The index is clamped to the last frame, or to zero when the list is empty, so it never
        /// points past the end of a non-empty list.
        /// </summary>
        public void Remove(WizardFrame frame)
        {
            wizardFrameList.Remove(frame);
            if (wizardFrameList.Count == 0)
            {
                index = 0;
            }
            else if (index >= wizardFrameList.Count)
            {
                index = wizardFrameList.Count - 1;
            }
        }

        public WizardFrame GetCurrentFrame()
        {
            // An index past the end, including on an empty list, gives null instead of throwing.
            if (index >= wizardFrameList.Count)
            {
                return null;
            }
            return wizardFrameList[index];
        }

        /// <summary>
        /// At the last frame this returns null and leaves the index unchanged. Otherwise it
        /// advances, and if the mask excludes the new frame, it recurses to try the next one.
        /// </summary>
        public WizardFrame MoveNext()
        {
            if ((index + 1) >= wizardFrameList.Count)
            {
                return null;
            }
            WizardFrame theFrame = wizardFrameList[++index];

            //Skip masks
            if ((frameMask > 0) && theFrame.IsMaskedOut(frameMask))
            {
                //try Next
                return MoveNext();
            }
            return theFrame;
        }

        public WizardFrame MovePrevious()
        {
            // The second test covers an index beyond the list; masked frames are skipped by
            // recursion, as in MoveNext.
            if (((index - 1) < 0) || ((index - 1) >= wizardFrameList.Count))
            {
                return null;
            }
            WizardFrame theFrame = wizardFrameList[--index];
            if ((frameMask > 0) && theFrame.IsMaskedOut(frameMask))
            {
                //try Previous
                return MovePrevious();
            }
            return theFrame;
        }

        /// <summary>
        /// Jumps to restartIndex when it lies strictly between zero and the frame count, otherwise
        /// to the first frame, and clears the mask. With six frames, restartIndex 2 gives frame 2
        /// and restartIndex 7 gives frame 0; an empty list returns null.
        /// </summary>
        public WizardFrame Restart()
        {
            if ((restartIndex > 0) && (restartIndex < wizardFrameList.Count))
            {
                index = restartIndex;
            }
            else
            {
                index = 0;
            }
            this.frameMask = 0;
            if (wizardFrameList.Count == 0)
            {
                return null;
            }
            return wizardFrameList[index];
        }
    }
}
