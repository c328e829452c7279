/*
 * Rebuilds the children of stackPanel9 as a read-only text summary of every entry indexed 0 to
 * KolSmen-1, and only does so while ProkrutkaSmenGalochka is true. For each index it first appends
 * a separator line. It then adds label/value rows read from parallel arrays: SmenaObhodNazvanie,
 * SmenaObhodKratkoe, SmenaObhodSvet, SmenaObhodNachalo and SmenaObhodKonets, together with their
 * Galochka flags. After those come up to nine optional blocks, each with a heading, a start row
 * and an end row. Every array is read at the same index d, so each must hold at least KolSmen
 * elements. Stored times are strings run through DateTime.Parse and printed with the "t" pattern
 * of myDTFI. Visibility of seven of the blocks also depends on Tip and on checkBox3 to checkBox9,
 * so the output reflects their values only at the moment of the call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace Сменщик
{
    public partial class NewGrafik : PhoneApplicationPage
    {
        /// <summary>
        /// Has no return value; its only effect is on stackPanel9's child collection. It reads
        /// WhiteTheme, Tip, myDTFI, KolSmen and the check boxes directly, so the values they hold
        /// at call time fully decide what is shown, and a later change to any of them is not
        /// reflected until this runs again.
        /// </summary>
        private void SvodkaSmeni()
        {
            // Формирует сводку по всем сменам
            if (ProkrutkaSmenGalochka)
            {
                // Clearing first makes each call a full rebuild rather than an append; without it,
                // a second call would add a second copy of every entry below the first.
                stackPanel9.Children.Clear(); // Очищает контейнер
                // d is the single index shared by every array read in the body. With KolSmen of 0
                // or less the body never runs and the panel stays empty after the Clear. With
                // KolSmen of 3, entries 0, 1 and 2 are appended in that order, each one completely
                // (base rows plus all optional blocks) before the next begins.
                for (int d = 0; d < KolSmen; d++)
                {
                    // Each entry opens with a Border whose 1-unit outline on a 1-high box draws as
                    // a thin horizontal rule. This rule is 300 wide, while the rules inside an
                    // entry are 170 wide, so the longer line marks where one entry ends and the
                    // next begins.
                    Border Grani = new Border();
                    Grani.BorderThickness = new Thickness(1);
                    Grani.Height = 1;
                    Grani.HorizontalAlignment = HorizontalAlignment.Left;
                    Grani.Width = 300;
                    // WhiteTheme picks the rule color: false gives opaque light gray (ARGB 255,
                    // 230, 230, 230) and true gives opaque black (ARGB 255, 0, 0, 0). The same
                    // two-way choice is written out for each of the ten rules in this method, so a
                    // color change has to be repeated in each place.
                    if (WhiteTheme == false)
                    {
                        Grani.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 230, 230, 230));
                    }
                    else
                    {
                        Grani.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 00, 00, 00));
                    }
                    // The order of Add calls on stackPanel9 is the order in which rows appear, so
                    // moving an Add moves that row within the entry.
                    stackPanel9.Children.Add(Grani);

                    // Every detail row is a horizontal StackPanel holding a 170-wide, wrapping
                    // label on the left and the value after it. The fixed label width puts the
                    // values of all rows into one column; a long label wraps onto more lines
                    // instead of pushing its value to the right.
                    StackPanel stackPanel14 = new StackPanel();
                    stackPanel14.Orientation = System.Windows.Controls.Orientation.Horizontal;
                    TextBlock textBlock20 = new TextBlock();
                    textBlock20.Text = AppResources.название_смены;
                    textBlock20.Width = 170;
                    textBlock20.TextWrapping = TextWrapping.Wrap;
                    stackPanel14.Children.Add(textBlock20);
                    TextBlock textBlock21 = new TextBlock();
                    // The name value gets no Width, so it sizes to its content rather than to the
                    // fixed 100 used for times; ToString() turns the element into text whatever
                    // its stored type.
                    textBlock21.Text = SmenaObhodNazvanie[d].ToString();
                    textBlock21.TextWrapping = TextWrapping.Wrap;
                    stackPanel14.Children.Add(textBlock21);
                    stackPanel9.Children.Add(stackPanel14);

                    // Short-name row, built exactly like the name row above but reading
                    // SmenaObhodKratkoe at the same index d.
                    StackPanel stackPanel15 = new StackPanel();
                    stackPanel15.Orientation = Orientation.Horizontal;
                    TextBlock textBlock22 = new TextBlock();
                    textBlock22.Text = AppResources.название_краткое;
                    textBlock22.Width = 170;
                    textBlock22.TextWrapping = TextWrapping.Wrap;
                    stackPanel15.Children.Add(textBlock22);
                    TextBlock textBlock23 = new TextBlock();
                    textBlock23.Text = SmenaObhodKratkoe[d].ToString();
                    textBlock23.TextWrapping = TextWrapping.Wrap;
                    stackPanel15.Children.Add(textBlock23);
                    stackPanel9.Children.Add(stackPanel15);

                    // Color row. The value is printed as the text form of SmenaObhodSvet[d]
                    // through ToString(), not drawn as a colored swatch.
                    StackPanel stackPanel16 = new StackPanel();
                    stackPanel16.Orientation = Orientation.Horizontal;
                    TextBlock textBlock24 = new TextBlock();
                    textBlock24.Text = AppResources.смена_цвет;
                    textBlock24.Width = 170;
                    textBlock24.TextWrapping = TextWrapping.Wrap;
                    stackPanel16.Children.Add(textBlock24);
                    TextBlock textBlock25 = new TextBlock();
                    textBlock25.Text = SmenaObhodSvet[d].ToString();
                    textBlock25.TextWrapping = TextWrapping.Wrap;
                    stackPanel16.Children.Add(textBlock25);
                    stackPanel9.Children.Add(stackPanel16);

                    // Start-time row: label, formatted time and an optional third cell. Unlike the
                    // text rows above, the time and the third cell both have a fixed width of 100.
                    StackPanel stackPanel17 = new StackPanel();
                    stackPanel17.Orientation = Orientation.Horizontal;
                    TextBlock textBlock26 = new TextBlock();
                    textBlock26.Text = AppResources.начало_смены;
                    textBlock26.Width = 170;
                    textBlock26.TextWrapping = TextWrapping.Wrap;
                    stackPanel17.Children.Add(textBlock26);
                    TextBlock textBlock27 = new TextBlock();
                    // The stored string is parsed with DateTime.Parse, which uses the current
                    // culture, and then re-printed with the short time pattern "t" of myDTFI. For
                    // example a stored "21:30" prints as "21:30" under a 24-hour pattern or as
                    // "9:30 PM" under a 12-hour one, and any date part is dropped. A string Parse
                    // cannot read throws FormatException, which ends the method with only the rows
                    // added so far in the panel.
                    textBlock27.Text = DateTime.Parse(SmenaObhodNachalo[d]).ToString("t", myDTFI);
                    textBlock27.Width = 100;
                    textBlock27.TextWrapping = TextWrapping.Wrap;
                    stackPanel17.Children.Add(textBlock27);
                    // When SmenaObhodNachaloGalochka[d] is true a third cell with
                    // AppResources.предыд follows the time; when false the row has only the label
                    // and the time.
                    if (SmenaObhodNachaloGalochka[d])
                    {
                        TextBlock textBlock28 = new TextBlock();
                        textBlock28.Text = AppResources.предыд;
                        textBlock28.Width = 100;
                        textBlock28.TextWrapping = TextWrapping.Wrap;
                        stackPanel17.Children.Add(textBlock28);
                    }
                    stackPanel9.Children.Add(stackPanel17);

                    // End-time row, laid out like the start-time row, with its own flag and suffix
                    // text.
                    StackPanel stackPanel18 = new StackPanel();
                    stackPanel18.Orientation = Orientation.Horizontal;
                    TextBlock textBlock29 = new TextBlock();
                    textBlock29.Text = AppResources.окончание_смены;
                    textBlock29.Width = 170;
                    textBlock29.TextWrapping = TextWrapping.Wrap;
                    stackPanel18.Children.Add(textBlock29);
                    TextBlock textBlock30 = new TextBlock();
                    // Parsed and formatted the same way as the start time, so the same input rules
                    // and the same FormatException on an unreadable string apply here.
                    textBlock30.Text = DateTime.Parse(SmenaObhodKonets[d]).ToString("t", myDTFI);
                    textBlock30.Width = 100;
                    textBlock30.TextWrapping = TextWrapping.Wrap;
                    stackPanel18.Children.Add(textBlock30);
                    // SmenaObhodKonetsGalochka[d] adds a third cell with AppResources.след after
                    // the end time; the start and end flags are independent, so a row may show
                    // either suffix, both or neither.
                    if (SmenaObhodKonetsGalochka[d])
                    {
                        TextBlock textBlock31 = new TextBlock();
                        textBlock31.Text = AppResources.след;
                        textBlock31.Width = 100;
                        textBlock31.TextWrapping = TextWrapping.Wrap;
                        stackPanel18.Children.Add(textBlock31);
                    }
                    stackPanel9.Children.Add(stackPanel18);

                    // The non-short-circuit & and | reduce to: SmenaPonedelnikObhodNachalo[d] is
                    // not null and either Tip equals "P" or checkBox3 is unchecked. IsChecked is a
                    // bool?, so == false holds only for an explicit false, and a null state hides
                    // the block the same way checked does. Trace: start "08:00", Tip "X",
                    // checkBox3 checked gives false on both sides, so the block is skipped. Same
                    // data with Tip "P" makes the right side true, so the block shows. A null
                    // start skips the block in every case.
                    if ((SmenaPonedelnikObhodNachalo[d] != null & Tip != "P" & checkBox3.IsChecked == false) | (SmenaPonedelnikObhodNachalo[d] != null & Tip == "P"))
                    {
                        // Each optional block opens with a 170-wide rule, shorter than the
                        // 300-wide entry rule, so the block reads as part of the current entry.
                        // The color follows WhiteTheme exactly as for the entry rule.
                        Border Grani1 = new Border();
                        Grani1.BorderThickness = new Thickness(1);
                        Grani1.Height = 1;
                        Grani1.HorizontalAlignment = HorizontalAlignment.Left;
                        Grani1.Width = 170;
                        if (WhiteTheme == false)
                        {
                            Grani1.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 230, 230, 230));
                        }
                        else
                        {
                            Grani1.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 00, 00, 00));
                        }
                        stackPanel9.Children.Add(Grani1);

                        // The heading row holds a single TextBlock with AppResources.понедельник
                        // and no value cell, and it names the start and end rows that follow.
                        StackPanel stackPanel19 = new StackPanel();
                        stackPanel19.Orientation = Orientation.Horizontal;
                        TextBlock textBlock32 = new TextBlock();
                        textBlock32.Text = AppResources.понедельник;
                        textBlock32.Width = 170;
                        textBlock32.TextWrapping = TextWrapping.Wrap;
                        stackPanel19.Children.Add(textBlock32);
                        stackPanel9.Children.Add(stackPanel19);

                        StackPanel stackPanel20 = new StackPanel();
                        stackPanel20.Orientation = Orientation.Horizontal;
                        TextBlock textBlock33 = new TextBlock();
                        textBlock33.Text = AppResources.начало_смены;
                        textBlock33.Width = 170;
                        textBlock33.TextWrapping = TextWrapping.Wrap;
                        stackPanel20.Children.Add(textBlock33);
                        TextBlock textBlock34 = new TextBlock();
                        // The block is entered on the start string alone;
                        // SmenaPonedelnikObhodKonets[d] at the same index is parsed below
                        // directly, so both strings are expected to be present and parsable
                        // together whenever the start is set.
                        textBlock34.Text = DateTime.Parse(SmenaPonedelnikObhodNachalo[d]).ToString("t", myDTFI);
                        textBlock34.Width = 100;
                        textBlock34.TextWrapping = TextWrapping.Wrap;
                        stackPanel20.Children.Add(textBlock34);
                        // The block has its own Galochka arrays, separate from the base rows, so
                        // the AppResources.предыд suffix here depends only on
                        // SmenaPonedelnikObhodNachaloGalochka[d].
                        if (SmenaPonedelnikObhodNachaloGalochka[d])
                        {
                            TextBlock textBlock35 = new TextBlock();
                            textBlock35.Text = AppResources.предыд;
                            textBlock35.Width = 100;
                            textBlock35.TextWrapping = TextWrapping.Wrap;
                            stackPanel20.Children.Add(textBlock35);
                        }
                        stackPanel9.Children.Add(stackPanel20);

                        StackPanel stackPanel21 = new StackPanel();
                        stackPanel21.Orientation = Orientation.Horizontal;
                        TextBlock textBlock36 = new TextBlock();
                        textBlock36.Text = AppResources.окончание_смены;
                        textBlock36.Width = 170;
                        textBlock36.TextWrapping = TextWrapping.Wrap;
                        stackPanel21.Children.Add(textBlock36);
                        TextBlock textBlock37 = new TextBlock();
                        textBlock37.Text = DateTime.Parse(SmenaPonedelnikObhodKonets[d]).ToString("t", myDTFI);
                        textBlock37.Width = 100;
                        textBlock37.TextWrapping = TextWrapping.Wrap;
                        stackPanel21.Children.Add(textBlock37);
                        // SmenaPonedelnikObhodKonetsGalochka[d] alone decides whether
                        // AppResources.след follows this block's end time.
                        if (SmenaPonedelnikObhodKonetsGalochka[d])
                        {
                            TextBlock textBlock38 = new TextBlock();
                            textBlock38.Text = AppResources.след;
                            textBlock38.Width = 100;
                            textBlock38.TextWrapping = TextWrapping.Wrap;
                            stackPanel21.Children.Add(textBlock38);
                        }
                        stackPanel9.Children.Add(stackPanel21);
                    }
                    // Same visibility rule as the previous block, with the SmenaVtornik arrays and
                    // checkBox4: shown when the start string is set and either Tip is "P" or
                    // checkBox4 is explicitly unchecked. Each block tests its own check box, so
                    // unchecking checkBox4 affects only this block.
                    if ((SmenaVtornikObhodNachalo[d] != null & Tip != "P" & checkBox4.IsChecked == false) | (SmenaVtornikObhodNachalo[d] != null & Tip == "P"))
                    {
                        Border Grani2 = new Border();
                        Grani2.BorderThickness = new Thickness(1);
                        Grani2.Height = 1;
                        Grani2.HorizontalAlignment = HorizontalAlignment.Left;
                        Grani2.Width = 170;
                        if (WhiteTheme == false)
                        {
                            Grani2.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 230, 230, 230));
                        }
                        else
                        {
                            Grani2.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 00, 00, 00));
                        }
                        stackPanel9.Children.Add(Grani2);

                        // The heading uses AppResources.вторник; the rest of the block mirrors the
                        // previous one row for row.
                        StackPanel stackPanel22 = new StackPanel();
                        stackPanel22.Orientation = Orientation.Horizontal;
                        TextBlock textBlock39 = new TextBlock();
                        textBlock39.Text = AppResources.вторник;
                        textBlock39.Width = 170;
                        textBlock39.TextWrapping = TextWrapping.Wrap;
                        stackPanel22.Children.Add(textBlock39);
                        stackPanel9.Children.Add(stackPanel22);

                        StackPanel stackPanel23 = new StackPanel();
                        stackPanel23.Orientation = Orientation.Horizontal;
                        TextBlock textBlock40 = new TextBlock();
                        textBlock40.Text = AppResources.начало_смены;
                        textBlock40.Width = 170;
                        textBlock40.TextWrapping = TextWrapping.Wrap;
                        stackPanel23.Children.Add(textBlock40);
                        TextBlock textBlock41 = new TextBlock();
                        // The "t" formatting through myDTFI and the FormatException on an
                        // unparsable string work as in the base start row.
                        textBlock41.Text = DateTime.Parse(SmenaVtornikObhodNachalo[d]).ToString("t", myDTFI);
                        textBlock41.Width = 100;
                        textBlock41.TextWrapping = TextWrapping.Wrap;
                        stackPanel23.Children.Add(textBlock41);
                        // The suffix depends only on SmenaVtornikObhodNachaloGalochka[d],
                        // independent of the flags in other blocks.
                        if (SmenaVtornikObhodNachaloGalochka[d])
                        {
                            TextBlock textBlock42 = new TextBlock();
                            textBlock42.Text = AppResources.предыд;
                            textBlock42.Width = 100;
                            textBlock42.TextWrapping = TextWrapping.Wrap;
                            stackPanel23.Children.Add(textBlock42);
                        }
                        stackPanel9.Children.Add(stackPanel23);

                        StackPanel stackPanel24 = new StackPanel();
                        stackPanel24.Orientation = Orientation.Horizontal;
                        TextBlock textBlock43 = new TextBlock();
                        textBlock43.Text = AppResources.окончание_смены;
                        textBlock43.Width = 170;
                        textBlock43.TextWrapping = TextWrapping.Wrap;
                        stackPanel24.Children.Add(textBlock43);
                        TextBlock textBlock44 = new TextBlock();
                        // The end string is parsed without a separate null check, since the guard
                        // tested only the start string at this index.
                        textBlock44.Text = DateTime.Parse(SmenaVtornikObhodKonets[d]).ToString("t", myDTFI);
                        textBlock44.Width = 100;
                        textBlock44.TextWrapping = TextWrapping.Wrap;
                        stackPanel24.Children.Add(textBlock44);
                        if (SmenaVtornikObhodKonetsGalochka[d])
                        {
                            TextBlock textBlock45 = new TextBlock();
                            textBlock45.Text = AppResources.след;
                            textBlock45.Width = 100;
                            textBlock45.TextWrapping = TextWrapping.Wrap;
                            stackPanel24.Children.Add(textBlock45);
                        }
                        stackPanel9.Children.Add(stackPanel24);
                    }
                    // Same rule again with the SmenaSreda arrays and checkBox5. For example, with
                    // Tip "P" this block appears whenever SmenaSredaObhodNachalo[d] is non-null,
                    // even if checkBox5 is checked.
                    if ((SmenaSredaObhodNachalo[d] != null & Tip != "P" & checkBox5.IsChecked == false) | (SmenaSredaObhodNachalo[d] != null & Tip == "P"))
                    {
                        Border Grani3 = new Border();
                        Grani3.BorderThickness = new Thickness(1);
                        Grani3.Height = 1;
                        Grani3.HorizontalAlignment = HorizontalAlignment.Left;
                        Grani3.Width = 170;
                        if (WhiteTheme == false)
                        {
                            Grani3.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 230, 230, 230));
                        }
                        else
                        {
                            Grani3.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 00, 00, 00));
                        }
                        stackPanel9.Children.Add(Grani3);

                        // The heading cell carries AppResources.среда and, like every heading row,
                        // has only the 170-wide label.
                        StackPanel stackPanel25 = new StackPanel();
                        stackPanel25.Orientation = Orientation.Horizontal;
                        TextBlock textBlock46 = new TextBlock();
                        textBlock46.Text = AppResources.среда;
                        textBlock46.Width = 170;
                        textBlock46.TextWrapping = TextWrapping.Wrap;
                        stackPanel25.Children.Add(textBlock46);
                        stackPanel9.Children.Add(stackPanel25);

                        StackPanel stackPanel26 = new StackPanel();
                        stackPanel26.Orientation = Orientation.Horizontal;
                        TextBlock textBlock47 = new TextBlock();
                        textBlock47.Text = AppResources.начало_смены;
                        textBlock47.Width = 170;
                        textBlock47.TextWrapping = TextWrapping.Wrap;
                        stackPanel26.Children.Add(textBlock47);
                        TextBlock textBlock48 = new TextBlock();
                        // The start time for this block is parsed and formatted the same way, with
                        // the AppResources.предыд suffix controlled by
                        // SmenaSredaObhodNachaloGalochka[d].
                        textBlock48.Text = DateTime.Parse(SmenaSredaObhodNachalo[d]).ToString("t", myDTFI);
                        textBlock48.Width = 100;
                        textBlock48.TextWrapping = TextWrapping.Wrap;
                        stackPanel26.Children.Add(textBlock48);
                        if (SmenaSredaObhodNachaloGalochka[d])
                        {
                            TextBlock textBlock49 = new TextBlock();
                            textBlock49.Text = AppResources.предыд;
                            textBlock49.Width = 100;
                            textBlock49.TextWrapping = TextWrapping.Wrap;
                            stackPanel26.Children.Add(textBlock49);
                        }
                        stackPanel9.Children.Add(stackPanel26);

                        StackPanel stackPanel27 = new StackPanel();
                        stackPanel27.Orientation = Orientation.Horizontal;
                        TextBlock textBlock50 = new TextBlock();
                        textBlock50.Text = AppResources.окончание_смены;
                        textBlock50.Width = 170;
                        textBlock50.TextWrapping = TextWrapping.Wrap;
                        stackPanel27.Children.Add(textBlock50);
                        TextBlock textBlock51 = new TextBlock();
                        // The end time comes from SmenaSredaObhodKonets[d], with the
                        // AppResources.след suffix controlled by SmenaSredaObhodKonetsGalochka[d].
                        textBlock51.Text = DateTime.Parse(SmenaSredaObhodKonets[d]).ToString("t", myDTFI);
                        textBlock51.Width = 100;
                        textBlock51.TextWrapping = TextWrapping.Wrap;
                        stackPanel27.Children.Add(textBlock51);
                        if (SmenaSredaObhodKonetsGalochka[d])
                        {
                            TextBlock textBlock52 = new TextBlock();
                            textBlock52.Text = AppResources.след;
                            textBlock52.Width = 100;
                            textBlock52.TextWrapping = TextWrapping.Wrap;
                            stackPanel27.Children.Add(textBlock52);
                        }
                        stackPanel9.Children.Add(stackPanel27);
                    }
                    // Same rule with the SmenaChetverg arrays and checkBox6. With Tip other than
                    // "P" and checkBox6 checked the block is hidden, even when both times are
                    // stored.
                    if ((SmenaChetvergObhodNachalo[d] != null & Tip != "P" & checkBox6.IsChecked == false) | (SmenaChetvergObhodNachalo[d] != null & Tip == "P"))
                    {
                        Border Grani4 = new Border();
                        Grani4.BorderThickness = new Thickness(1);
                        Grani4.Height = 1;
                        Grani4.HorizontalAlignment = HorizontalAlignment.Left;
                        Grani4.Width = 170;
                        if (WhiteTheme == false)
                        {
                            Grani4.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 230, 230, 230));
                        }
                        else
                        {
                            Grani4.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 00, 00, 00));
                        }
                        stackPanel9.Children.Add(Grani4);

                        // The heading uses AppResources.четверг.
                        StackPanel stackPanel28 = new StackPanel();
                        stackPanel28.Orientation = Orientation.Horizontal;
                        TextBlock textBlock53 = new TextBlock();
                        textBlock53.Text = AppResources.четверг;
                        textBlock53.Width = 170;
                        textBlock53.TextWrapping = TextWrapping.Wrap;
                        stackPanel28.Children.Add(textBlock53);
                        stackPanel9.Children.Add(stackPanel28);

                        StackPanel stackPanel29 = new StackPanel();
                        stackPanel29.Orientation = Orientation.Horizontal;
                        TextBlock textBlock54 = new TextBlock();
                        textBlock54.Text = AppResources.начало_смены;
                        textBlock54.Width = 170;
                        textBlock54.TextWrapping = TextWrapping.Wrap;
                        stackPanel29.Children.Add(textBlock54);
                        TextBlock textBlock55 = new TextBlock();
                        // The start time is formatted with the "t" pattern of myDTFI; the optional
                        // suffix follows SmenaChetvergObhodNachaloGalochka[d].
                        textBlock55.Text = DateTime.Parse(SmenaChetvergObhodNachalo[d]).ToString("t", myDTFI);
                        textBlock55.Width = 100;
                        textBlock55.TextWrapping = TextWrapping.Wrap;
                        stackPanel29.Children.Add(textBlock55);
                        if (SmenaChetvergObhodNachaloGalochka[d])
                        {
                            TextBlock textBlock56 = new TextBlock();
                            textBlock56.Text = AppResources.предыд;
                            textBlock56.Width = 100;
                            textBlock56.TextWrapping = TextWrapping.Wrap;
                            stackPanel29.Children.Add(textBlock56);
                        }
                        stackPanel9.Children.Add(stackPanel29);

                        StackPanel stackPanel30 = new StackPanel();
                        stackPanel30.Orientation = Orientation.Horizontal;
                        TextBlock textBlock57 = new TextBlock();
                        textBlock57.Text = AppResources.окончание_смены;
                        textBlock57.Width = 170;
                        textBlock57.TextWrapping = TextWrapping.Wrap;
                        stackPanel30.Children.Add(textBlock57);
                        TextBlock textBlock58 = new TextBlock();
                        // The end time is formatted the same way; the optional suffix follows
                        // SmenaChetvergObhodKonetsGalochka[d].
                        textBlock58.Text = DateTime.Parse(SmenaChetvergObhodKonets[d]).ToString("t", myDTFI);
                        textBlock58.Width = 100;
                        textBlock58.TextWrapping = TextWrapping.Wrap;
                        stackPanel30.Children.Add(textBlock58);
                        if (SmenaChetvergObhodKonetsGalochka[d])
                        {
                            TextBlock textBlock59 = new TextBlock();
                            textBlock59.Text = AppResources.след;
                            textBlock59.Width = 100;
                            textBlock59.TextWrapping = TextWrapping.Wrap;
                            stackPanel30.Children.Add(textBlock59);
                        }
                        stackPanel9.Children.Add(stackPanel30);
                    }
                    // Same rule with the SmenaPiatnisa arrays and checkBox7; the & operators
                    // evaluate every operand, so checkBox7.IsChecked is read even when the start
                    // string is null.
                    if ((SmenaPiatnisaObhodNachalo[d] != null & Tip != "P" & checkBox7.IsChecked == false) | (SmenaPiatnisaObhodNachalo[d] != null & Tip == "P"))
                    {
                        Border Grani5 = new Border();
                        Grani5.BorderThickness = new Thickness(1);
                        Grani5.Height = 1;
                        Grani5.HorizontalAlignment = HorizontalAlignment.Left;
                        Grani5.Width = 170;
                        if (WhiteTheme == false)
                        {
                            Grani5.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 230, 230, 230));
                        }
                        else
                        {
                            Grani5.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 00, 00, 00));
                        }
                        stackPanel9.Children.Add(Grani5);

                        // The heading uses AppResources.пятница.
                        StackPanel stackPanel31 = new StackPanel();
                        stackPanel31.Orientation = Orientation.Horizontal;
                        TextBlock textBlock60 = new TextBlock();
                        textBlock60.Text = AppResources.пятница;
                        textBlock60.Width = 170;
                        textBlock60.TextWrapping = TextWrapping.Wrap;
                        stackPanel31.Children.Add(textBlock60);
                        stackPanel9.Children.Add(stackPanel31);

                        StackPanel stackPanel32 = new StackPanel();
                        stackPanel32.Orientation = Orientation.Horizontal;
                        TextBlock textBlock61 = new TextBlock();
                        textBlock61.Text = AppResources.начало_смены;
                        textBlock61.Width = 170;
                        textBlock61.TextWrapping = TextWrapping.Wrap;
                        stackPanel32.Children.Add(textBlock61);
                        TextBlock textBlock62 = new TextBlock();
                        // The block start time comes from SmenaPiatnisaObhodNachalo[d], which the
                        // guard has already found to be non-null.
                        textBlock62.Text = DateTime.Parse(SmenaPiatnisaObhodNachalo[d]).ToString("t", myDTFI);
                        textBlock62.Width = 100;
                        textBlock62.TextWrapping = TextWrapping.Wrap;
                        stackPanel32.Children.Add(textBlock62);
                        if (SmenaPiatnisaObhodNachaloGalochka[d])
                        {
                            TextBlock textBlock63 = new TextBlock();
                            textBlock63.Text = AppResources.предыд;
                            textBlock63.Width = 100;
                            textBlock63.TextWrapping = TextWrapping.Wrap;
                            stackPanel32.Children.Add(textBlock63);
                        }
                        stackPanel9.Children.Add(stackPanel32);

                        StackPanel stackPanel33 = new StackPanel();
                        stackPanel33.Orientation = Orientation.Horizontal;
                        TextBlock textBlock64 = new TextBlock();
                        textBlock64.Text = AppResources.окончание_смены;
                        textBlock64.Width = 170;
                        textBlock64.TextWrapping = TextWrapping.Wrap;
                        stackPanel33.Children.Add(textBlock64);
                        TextBlock textBlock65 = new TextBlock();
                        // The block end time comes from SmenaPiatnisaObhodKonets[d], with its own
                        // след flag.
                        textBlock65.Text = DateTime.Parse(SmenaPiatnisaObhodKonets[d]).ToString("t", myDTFI);
                        textBlock65.Width = 100;
                        textBlock65.TextWrapping = TextWrapping.Wrap;
                        stackPanel33.Children.Add(textBlock65);
                        if (SmenaPiatnisaObhodKonetsGalochka[d])
                        {
                            TextBlock textBlock66 = new TextBlock();
                            textBlock66.Text = AppResources.след;
                            textBlock66.Width = 100;
                            textBlock66.TextWrapping = TextWrapping.Wrap;
                            stackPanel33.Children.Add(textBlock66);
                        }
                        stackPanel9.Children.Add(stackPanel33);
                    }
                    // Same rule with the SmenaSubbota arrays and checkBox8. The Tip comparison is
                    // an ordinary case-sensitive string equality, so only exactly "P" bypasses the
                    // check box.
                    if ((SmenaSubbotaObhodNachalo[d] != null & Tip != "P" & checkBox8.IsChecked == false) | (SmenaSubbotaObhodNachalo[d] != null & Tip == "P"))
                    {
                        Border Grani6 = new Border();
                        Grani6.BorderThickness = new Thickness(1);
                        Grani6.Height = 1;
                        Grani6.HorizontalAlignment = HorizontalAlignment.Left;
                        Grani6.Width = 170;
                        if (WhiteTheme == false)
                        {
                            Grani6.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 230, 230, 230));
                        }
                        else
                        {
                            Grani6.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 00, 00, 00));
                        }
                        stackPanel9.Children.Add(Grani6);

                        // The heading uses AppResources.суббота.
                        StackPanel stackPanel34 = new StackPanel();
                        stackPanel34.Orientation = Orientation.Horizontal;
                        TextBlock textBlock67 = new TextBlock();
                        textBlock67.Text = AppResources.суббота;
                        textBlock67.Width = 170;
                        textBlock67.TextWrapping = TextWrapping.Wrap;
                        stackPanel34.Children.Add(textBlock67);
                        stackPanel9.Children.Add(stackPanel34);

                        StackPanel stackPanel35 = new StackPanel();
                        stackPanel35.Orientation = Orientation.Horizontal;
                        TextBlock textBlock68 = new TextBlock();
                        textBlock68.Text = AppResources.начало_смены;
                        textBlock68.Width = 170;
                        textBlock68.TextWrapping = TextWrapping.Wrap;
                        stackPanel35.Children.Add(textBlock68);
                        TextBlock textBlock69 = new TextBlock();
                        // The start time and предыд suffix work as in every other block, read from
                        // the SmenaSubbota arrays at index d.
                        textBlock69.Text = DateTime.Parse(SmenaSubbotaObhodNachalo[d]).ToString("t", myDTFI);
                        textBlock69.Width = 100;
                        textBlock69.TextWrapping = TextWrapping.Wrap;
                        stackPanel35.Children.Add(textBlock69);
                        if (SmenaSubbotaObhodNachaloGalochka[d])
                        {
                            TextBlock textBlock70 = new TextBlock();
                            textBlock70.Text = AppResources.предыд;
                            textBlock70.Width = 100;
                            textBlock70.TextWrapping = TextWrapping.Wrap;
                            stackPanel35.Children.Add(textBlock70);
                        }
                        stackPanel9.Children.Add(stackPanel35);

                        StackPanel stackPanel36 = new StackPanel();
                        stackPanel36.Orientation = Orientation.Horizontal;
                        TextBlock textBlock71 = new TextBlock();
                        textBlock71.Text = AppResources.окончание_смены;
                        textBlock71.Width = 170;
                        textBlock71.TextWrapping = TextWrapping.Wrap;
                        stackPanel36.Children.Add(textBlock71);
                        TextBlock textBlock72 = new TextBlock();
                        // The end time and след suffix are read from the SmenaSubbota arrays at
                        // index d.
                        textBlock72.Text = DateTime.Parse(SmenaSubbotaObhodKonets[d]).ToString("t", myDTFI);
                        textBlock72.Width = 100;
                        textBlock72.TextWrapping = TextWrapping.Wrap;
                        stackPanel36.Children.Add(textBlock72);
                        if (SmenaSubbotaObhodKonetsGalochka[d])
                        {
                            TextBlock textBlock73 = new TextBlock();
                            textBlock73.Text = AppResources.след;
                            textBlock73.Width = 100;
                            textBlock73.TextWrapping = TextWrapping.Wrap;
                            stackPanel36.Children.Add(textBlock73);
                        }
                        stackPanel9.Children.Add(stackPanel36);
                    }
                    // This is the last block gated by a check box (checkBox9), with the
                    // SmenaVoskresenie arrays; the rule is the same as for the six blocks before
                    // it.
                    if ((SmenaVoskresenieObhodNachalo[d] != null & Tip != "P" & checkBox9.IsChecked == false) | (SmenaVoskresenieObhodNachalo[d] != null & Tip == "P"))
                    {
                        Border Grani7 = new Border();
                        Grani7.BorderThickness = new Thickness(1);
                        Grani7.Height = 1;
                        Grani7.HorizontalAlignment = HorizontalAlignment.Left;
                        Grani7.Width = 170;
                        if (WhiteTheme == false)
                        {
                            Grani7.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 230, 230, 230));
                        }
                        else
                        {
                            Grani7.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 00, 00, 00));
                        }
                        stackPanel9.Children.Add(Grani7);

                        // The heading uses AppResources.воскресенье.
                        StackPanel stackPanel37 = new StackPanel();
                        stackPanel37.Orientation = Orientation.Horizontal;
                        TextBlock textBlock74 = new TextBlock();
                        textBlock74.Text = AppResources.воскресенье;
                        textBlock74.Width = 170;
                        textBlock74.TextWrapping = TextWrapping.Wrap;
                        stackPanel37.Children.Add(textBlock74);
                        stackPanel9.Children.Add(stackPanel37);

                        StackPanel stackPanel38 = new StackPanel();
                        stackPanel38.Orientation = Orientation.Horizontal;
                        TextBlock textBlock75 = new TextBlock();
                        textBlock75.Text = AppResources.начало_смены;
                        textBlock75.Width = 170;
                        textBlock75.TextWrapping = TextWrapping.Wrap;
                        stackPanel38.Children.Add(textBlock75);
                        TextBlock textBlock76 = new TextBlock();
                        // The start time for this block is parsed and formatted as before; its
                        // suffix follows SmenaVoskresenieObhodNachaloGalochka[d].
                        textBlock76.Text = DateTime.Parse(SmenaVoskresenieObhodNachalo[d]).ToString("t", myDTFI);
                        textBlock76.Width = 100;
                        textBlock76.TextWrapping = TextWrapping.Wrap;
                        stackPanel38.Children.Add(textBlock76);
                        if (SmenaVoskresenieObhodNachaloGalochka[d])
                        {
                            TextBlock textBlock77 = new TextBlock();
                            textBlock77.Text = AppResources.предыд;
                            textBlock77.Width = 100;
                            textBlock77.TextWrapping = TextWrapping.Wrap;
                            stackPanel38.Children.Add(textBlock77);
                        }
                        stackPanel9.Children.Add(stackPanel38);

                        StackPanel stackPanel39 = new StackPanel();
                        stackPanel39.Orientation = Orientation.Horizontal;
                        TextBlock textBlock78 = new TextBlock();
                        textBlock78.Text = AppResources.окончание_смены;
                        textBlock78.Width = 170;
                        textBlock78.TextWrapping = TextWrapping.Wrap;
                        stackPanel39.Children.Add(textBlock78);
                        TextBlock textBlock79 = new TextBlock();
                        // The end time for this block is parsed and formatted as before; its
                        // suffix follows SmenaVoskresenieObhodKonetsGalochka[d].
                        textBlock79.Text = DateTime.Parse(SmenaVoskresenieObhodKonets[d]).ToString("t", myDTFI);
                        textBlock79.Width = 100;
                        textBlock79.TextWrapping = TextWrapping.Wrap;
                        stackPanel39.Children.Add(textBlock79);
                        if (SmenaVoskresenieObhodKonetsGalochka[d])
                        {
                            TextBlock textBlock80 = new TextBlock();
                            textBlock80.Text = AppResources.след;
                            textBlock80.Width = 100;
                            textBlock80.TextWrapping = TextWrapping.Wrap;
                            stackPanel39.Children.Add(textBlock80);
                        }
                        stackPanel9.Children.Add(stackPanel39);
                    }
                    // Unlike the seven blocks above, this one depends only on whether
                    // SmenaPredprazdnikObhodNachalo[d] is set. Neither Tip nor any check box is
                    // consulted, so with a non-null start it shows even when Tip is not "P" and
                    // every check box is checked.
                    if (SmenaPredprazdnikObhodNachalo[d] != null)
                    {
                        Border Grani8 = new Border();
                        Grani8.BorderThickness = new Thickness(1);
                        Grani8.Height = 1;
                        Grani8.HorizontalAlignment = HorizontalAlignment.Left;
                        Grani8.Width = 170;
                        if (WhiteTheme == false)
                        {
                            Grani8.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 230, 230, 230));
                        }
                        else
                        {
                            Grani8.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 00, 00, 00));
                        }
                        stackPanel9.Children.Add(Grani8);

                        // The heading uses AppResources.предпраздничный; the rows after it follow
                        // the same label/time/suffix layout as the other blocks.
                        StackPanel stackPanel40 = new StackPanel();
                        stackPanel40.Orientation = Orientation.Horizontal;
                        TextBlock textBlock81 = new TextBlock();
                        textBlock81.Text = AppResources.предпраздничный;
                        textBlock81.Width = 170;
                        textBlock81.TextWrapping = TextWrapping.Wrap;
                        stackPanel40.Children.Add(textBlock81);
                        stackPanel9.Children.Add(stackPanel40);

                        StackPanel stackPanel41 = new StackPanel();
                        stackPanel41.Orientation = Orientation.Horizontal;
                        TextBlock textBlock82 = new TextBlock();
                        textBlock82.Text = AppResources.начало_смены;
                        textBlock82.Width = 170;
                        textBlock82.TextWrapping = TextWrapping.Wrap;
                        stackPanel41.Children.Add(textBlock82);
                        TextBlock textBlock83 = new TextBlock();
                        // The block start time is read from SmenaPredprazdnikObhodNachalo[d]; the
                        // предыд suffix follows its own Galochka array.
                        textBlock83.Text = DateTime.Parse(SmenaPredprazdnikObhodNachalo[d]).ToString("t", myDTFI);
                        textBlock83.Width = 100;
                        textBlock83.TextWrapping = TextWrapping.Wrap;
                        stackPanel41.Children.Add(textBlock83);
                        if (SmenaPredprazdnikObhodNachaloGalochka[d])
                        {
                            TextBlock textBlock84 = new TextBlock();
                            textBlock84.Text = AppResources.предыд;
                            textBlock84.Width = 100;
                            textBlock84.TextWrapping = TextWrapping.Wrap;
                            stackPanel41.Children.Add(textBlock84);
                        }
                        stackPanel9.Children.Add(stackPanel41);

                        StackPanel stackPanel42 = new StackPanel();
                        stackPanel42.Orientation = Orientation.Horizontal;
                        TextBlock textBlock85 = new TextBlock();
                        textBlock85.Text = AppResources.окончание_смены;
                        textBlock85.Width = 170;
                        textBlock85.TextWrapping = TextWrapping.Wrap;
                        stackPanel42.Children.Add(textBlock85);
                        TextBlock textBlock86 = new TextBlock();
                        // The block end time is read from SmenaPredprazdnikObhodKonets[d] at the
                        // same index and parsed directly, like the other block end times.
                        textBlock86.Text = DateTime.Parse(SmenaPredprazdnikObhodKonets[d]).ToString("t", myDTFI);
                        textBlock86.Width = 100;
                        textBlock86.TextWrapping = TextWrapping.Wrap;
                        stackPanel42.Children.Add(textBlock86);
                        if (SmenaPredprazdnikObhodKonetsGalochka[d])
                        {
                            TextBlock textBlock87 = new TextBlock();
                            textBlock87.Text = AppResources.след;
                            textBlock87.Width = 100;
                            textBlock87.TextWrapping = TextWrapping.Wrap;
                            stackPanel42.Children.Add(textBlock87);
                        }
                        stackPanel9.Children.Add(stackPanel42);
                    }
                    // This is the final optional block and, like the previous one, is gated only
                    // by its start string being non-null. It is appended last, so it always sits
                    // at the bottom of the entry, just before the next entry's 300-wide rule.
                    if (SmenaPrazdnikObhodNachalo[d] != null)
                    {
                        Border Grani9 = new Border();
                        Grani9.BorderThickness = new Thickness(1);
                        Grani9.Height = 1;
                        Grani9.HorizontalAlignment = HorizontalAlignment.Left;
                        Grani9.Width = 170;
                        if (WhiteTheme == false)
                        {
                            Grani9.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 230, 230, 230));
                        }
                        else
                        {
                            Grani9.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 00, 00, 00));
                        }
                        stackPanel9.Children.Add(Grani9);

                        // The heading uses AppResources.праздничный.
                        StackPanel stackPanel43 = new StackPanel();
                        stackPanel43.Orientation = Orientation.Horizontal;
                        TextBlock textBlock88 = new TextBlock();
                        textBlock88.Text = AppResources.праздничный;
                        textBlock88.Width = 170;
                        textBlock88.TextWrapping = TextWrapping.Wrap;
                        stackPanel43.Children.Add(textBlock88);
                        stackPanel9.Children.Add(stackPanel43);

                        StackPanel stackPanel44 = new StackPanel();
                        stackPanel44.Orientation = Orientation.Horizontal;
                        TextBlock textBlock89 = new TextBlock();
                        textBlock89.Text = AppResources.начало_смены;
                        textBlock89.Width = 170;
                        textBlock89.TextWrapping = TextWrapping.Wrap;
                        stackPanel44.Children.Add(textBlock89);
                        TextBlock textBlock90 = new TextBlock();
                        // The start time comes from SmenaPrazdnikObhodNachalo[d], formatted with
                        // the "t" pattern of myDTFI, with an optional предыд cell.
                        textBlock90.Text = DateTime.Parse(SmenaPrazdnikObhodNachalo[d]).ToString("t", myDTFI);
                        textBlock90.Width = 100;
                        textBlock90.TextWrapping = TextWrapping.Wrap;
                        stackPanel44.Children.Add(textBlock90);
                        if (SmenaPrazdnikObhodNachaloGalochka[d])
                        {
                            TextBlock textBlock91 = new TextBlock();
                            textBlock91.Text = AppResources.предыд;
                            textBlock91.Width = 100;
                            textBlock91.TextWrapping = TextWrapping.Wrap;
                            stackPanel44.Children.Add(textBlock91);
                        }
                        stackPanel9.Children.Add(stackPanel44);

                        StackPanel stackPanel45 = new StackPanel();
                        stackPanel45.Orientation = Orientation.Horizontal;
                        TextBlock textBlock92 = new TextBlock();
                        textBlock92.Text = AppResources.окончание_смены;
                        textBlock92.Width = 170;
                        textBlock92.TextWrapping = TextWrapping.Wrap;
                        stackPanel45.Children.Add(textBlock92);
                        TextBlock textBlock93 = new TextBlock();
                        // The end time comes from SmenaPrazdnikObhodKonets[d]; after this row the
                        // loop moves on to index d + 1, or the method ends once d reaches KolSmen.
                        textBlock93.Text = DateTime.Parse(SmenaPrazdnikObhodKonets[d]).ToString("t", myDTFI);
                        textBlock93.Width = 100;
                        textBlock93.TextWrapping = TextWrapping.Wrap;
                        stackPanel45.Children.Add(textBlock93);
                        if (SmenaPrazdnikObhodKonetsGalochka[d])
                        {
                            TextBlock textBlock94 = new TextBlock();
                            textBlock94.Text = AppResources.след;
                            textBlock94.Width = 100;
                            textBlock94.TextWrapping = TextWrapping.Wrap;
                            stackPanel45.Children.Add(textBlock94);
                        }
                        stackPanel9.Children.Add(stackPanel45);
                    }
                }
            }
        }
    }
}
