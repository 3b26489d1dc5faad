using System;
using System.Drawing;
using System.Xml;
using TordeVel;

namespace NorlaRel
{
    /// <summary>
    /// One handle of an element: a point the element is placed and resized by. It is drawn as a
    /// small square while its element is selected, and is hit within HALF_SIZE of its centre.
    /// </summary>
    public class Anchor
    {
        public const int HALF_SIZE = 4;

        protected PointF center = new PointF(0, 0);
        protected bool selected = false;

        public Anchor()
        {
        }

        public Anchor(PointF inCenter)
        {
            center = inCenter;
        }

        public Anchor(Anchor rhs)
        {
            center = rhs.center;
            selected = rhs.selected;
        }

        public Anchor Clone()
        {
            return new Anchor(this);
        }

        public float CenterX
        {
            get { return center.X; }
            set { center.X = value; }
        }

        public float CenterY
        {
            get { return center.Y; }
            set { center.Y = value; }
        }

        public PointF Center
        {
            get { return center; }
            set { center = value; }
        }

        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        /// <summary>
        /// The anchor halfway between a and b, used for the middle handle of a line.
        /// </summary>
        public static Anchor MidAnchor(Anchor a, Anchor b)
        {
            return new Anchor(new PointF((a.CenterX + b.CenterX) / 2, (a.CenterY + b.CenterY) / 2));
        }

        public bool Clicked(PointF cp, Size scrollOffset)
        {
            float x = center.X + scrollOffset.Width;
            float y = center.Y + scrollOffset.Height;
            return cp.X >= x - HALF_SIZE && cp.X <= x + HALF_SIZE && cp.Y >= y - HALF_SIZE && cp.Y <= y + HALF_SIZE;
        }

        /// <summary>
        /// Draws the handle in Standard mode: filled black when selected, white with a black
        /// border otherwise. Outline mode draws nothing.
        /// </summary>
        public void Paint(Graphics g, Rectangle clipRectangle, Size scrollOffset, int MAX_DRAW_WIDTH, int MAX_DRAW_HEIGHT, PaintMode pm)
        {
            if (pm != PaintMode.Standard)
                return;

            Rectangle rc = new Rectangle((int)(center.X + scrollOffset.Width) - HALF_SIZE, (int)(center.Y + scrollOffset.Height) - HALF_SIZE, 2 * HALF_SIZE, 2 * HALF_SIZE);
            g.FillRectangle(selected ? Brushes.Black : Brushes.White, rc);
            g.DrawRectangle(Pens.Black, rc);
        }

        /// <summary>
        /// Writes exactly one element, Anchor, with the centre as attributes.
        /// </summary>
        public void SaveTo(XmlTextWriter x, string szStartElementName)
        {
            x.WriteStartElement("Anchor");
            x.WriteAttributeString("CenterX", UTILS.ValueToString(center.X));
            x.WriteAttributeString("CenterY", UTILS.ValueToString(center.Y));
            x.WriteEndElement();
        }

        /// <summary>
        /// Reads the attributes of the reader's current element; the reader is left on its last
        /// attribute.
        /// </summary>
        public void ReadFrom(XmlTextReader x, string szStartElementName)
        {
            while (x.MoveToNextAttribute())
            {
                switch (x.Name)
                {
                    case "CenterX":
                        center.X = UTILS.ParseForFloat(x.Value);
                        break;
                    case "CenterY":
                        center.Y = UTILS.ParseForFloat(x.Value);
                        break;
                }
            }
        }
    }
}
