/*
 * Owner-drawn drop-down list whose items are bitmaps, each optionally preceded by a caption from a
 * name array matched by index. SetImageItems fills Items with the bitmaps and stores the names
 * and, in one form, a placement flag. OnDrawItem then paints each row as background, caption with
 * a colon, then image. SetImageItems must be called before rows are drawn, because OnDrawItem
 * reads the name array.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace CommonLib {
    public class ImageComboBox : ComboBox {
        /// <summary>
        /// If this array is shorter than Items, the later rows get no caption.
        /// </summary>
        private string[] _itemNameList;
        /// <summary>
        /// When true, images are placed from the control's width instead of after the caption.
        /// </summary>
        private bool ImgPosByWidth = false;

        public ImageComboBox() {
            // With fixed-height owner drawing, OnDrawItem paints every row.
            this.DrawMode = DrawMode.OwnerDrawFixed;
            this.DropDownStyle = ComboBoxStyle.DropDownList;   //スタイル
        }

        /// <summary>
        /// 画像付きのアイテムリストをセットする
        /// </summary>
        /// <param name="ImageList">画像配列</param>   
        /// <param name="ItemNameList">アイテム名配列</param>   
        public void SetImageItems(Bitmap[] ImageList, string[] ItemNameList) {
            this.Items.Clear();
            for (int i = 0; i < ImageList.Length; i++) {
                this.Items.Add(ImageList[i]);
            }
            _itemNameList = ItemNameList;
        }

        /// <summary>
        /// 画像付きのアイテムリストをセットする(画像位置指定)
        /// </summary>
        /// <param name="ImageList">画像配列</param>   
        /// <param name="ItemNameList">アイテム名配列</param>   
        /// <param name="ImgPosByComboBoxWidth">画像をコンボボックスの幅位置からX:30pixel左にセット</param>   
        public void SetImageItems(Bitmap[] ImageList, string[] ItemNameList,bool ImgPosByComboBoxWidth) {
            // This form also sets the placement flag. The two-argument form never resets it, so
            // the flag carries over to later calls.
            this.Items.Clear();
            for (int i = 0; i < ImageList.Length; i++) {
                this.Items.Add(ImageList[i]);
            }
            _itemNameList = ItemNameList;
            this.ImgPosByWidth = ImgPosByComboBoxWidth;
        }


        protected override void OnDrawItem(DrawItemEventArgs e) {
            if (e.Index >= 0) {
                float sx = 1;

                /*background*/
                e.Graphics.FillRectangle(new SolidBrush(e.BackColor), e.Bounds);

                // Rows past the end of the name array get no caption, and their image is drawn at
                // x=1.
                if (e.Index < _itemNameList.Length) {
                    string ItemName = "";
                    if (_itemNameList[e.Index] != null && _itemNameList[e.Index].Length > 0) {
                        ItemName = _itemNameList[e.Index] + "：";
                    }

                    //ブラシの作成
                    Brush TextBrush = new SolidBrush(e.ForeColor);
                    if (this.Enabled == false) {  //comboボックスが無効になってた場合は薄く表示する
                        TextBrush = new SolidBrush(System.Drawing.Color.FromArgb(100, e.ForeColor));
                    }

                    //文字を表示
                    if (ItemName != "") {
                        e.Graphics.DrawString(ItemName, e.Font, TextBrush,
                          new PointF(sx, e.Bounds.Y + (e.Bounds.Height - e.Font.Height) / 2));
                        // The shift is four font sizes, whatever the caption's length. For
                        // example, a 9pt font moves the image to x=37.
                        sx += 4 * e.Font.Size;
                    }
                }

                if (e.Index < this.Items.Count) {
                    //アイテムとして追加されているBitmapを描画する
                    Bitmap img = (Bitmap)this.Items[e.Index];

                    if (this.ImgPosByWidth) {  //コンボボックスの幅位置からX:30pixel左にセット
                        // For example, width 200 and a 16-pixel image give x=154, which replaces
                        // any caption offset.
                        sx = this.Width - img.Width - 30;
                    }
                    e.Graphics.DrawImage(img
                      , new PointF(sx, e.Bounds.Y + (e.Bounds.Height - img.Height) / 2));
                }
                
            } else {
                // Index -1 means no item to draw, so the default drawing is used.
                base.OnDrawItem(e);
            }
        }

        /// <summary>
        /// Draws a caption at textX, centred vertically, with alpha 100 when the control is
        /// disabled.
        /// </summary>
        private void DrawText(DrawItemEventArgs e ,string ItemName,int textX) {
            Brush TextBrush = new SolidBrush(e.ForeColor);
            if (this.Enabled == false) {  //comboボックスが無効になってた場合は薄く表示する
                TextBrush = new SolidBrush(System.Drawing.Color.FromArgb(100, e.ForeColor));
            }
            e.Graphics.DrawString(ItemName, e.Font, TextBrush,
                new PointF(textX, e.Bounds.Y + (e.Bounds.Height - e.Font.Height) / 2));
        }

    }


}
