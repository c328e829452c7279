/*
 * Drives the app's template screens through the Phone and Device test helpers, then checks the
 * result both in Shabloni.Xml and on the page. Each test starts from the demo data and opens the
 * template list. It then deletes, creates or refuses a template and reads the stored element back
 * by its name.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using WindowsPhone;
using Xunit;
using R = Сменщик.AppResources;

namespace Tests
{
    public class ShabloniTests
    {
        /// <summary>
        /// Returns the one Shablon whose ShablonNazvanie equals name, or null when there is none;
        /// SingleOrDefault throws if two templates share the name.
        /// </summary>
        static XElement Template(string name)
        {
            return Phone.File("Shabloni.Xml").Descendants("Shablon").SingleOrDefault(s => (string)s.Element("ShablonNazvanie") == name);
        }

        [Fact]
        public void DeletingATemplateAsksAndRemovesIt()
        {
            Phone.StartWithDemo();
            Device.Tap("шаблоны");
            Device.Pick("listBox1", "Сутки-двое");
            // The answer is queued before the tap, so the confirmation is declined and the
            // template must survive.
            Device.Answer("cancel");
            Device.Tap("удалить");
            Assert.NotNull(Template("Сутки-двое"));

            Device.Answer("ok");
            Device.Tap("удалить");

            Assert.Null(Template("Сутки-двое"));
            // The deletion has to reach both the file and the items of listBox1.
            Assert.DoesNotContain("Сутки-двое", ((System.Windows.Controls.ListBox)Phone.Page<Сменщик.Shabloni>().FindName("listBox1")).Items.Cast<object>());
        }

        [Fact]
        public void NewTemplateIsSavedDayByDay()
        {
            Phone.StartWithDemo();
            Device.Tap("шаблоны");
            Device.Tap("добавить");
            Device.Type("textBox1", "Мой");
            Device.Pick("listPicker1", R.сменный);
            Device.Pick("listPicker2", "2");
            Device.Pick("listPicker3", "2");
            Device.Pick("listPicker5", "2");
            Device.Pick("listPicker4", "1");   // day 1, brigade 1
            Device.Tap("button4");
            Device.Pick("listPicker4", "2");   // day 1, brigade 2
            Device.Tap("button3");
            Device.Pick("listPicker4", "1");   // day 2, brigade 2
            Device.Tap("добавить");

            Phone.Page<Сменщик.Shabloni>();
            var t = Template("Мой");
            // With two days and two brigades the expected string holds one digit per cell, day by
            // day: 1 and 2 for day 1, then 0 for the unset brigade 1 of day 2 and 1 for its
            // brigade 2.
            Assert.Equal("1201", (string)t.Element("ShablonMassiv"));
            Assert.Equal("N", (string)t.Element("ShablonTip"));
            Assert.Equal(new[] { "2", "2", "2" }, new[] { "ShablonKolDnei", "ShablonKolBrigad", "ShablonKolSmen" }.Select(e => (string)t.Element(e)));
        }

        [Fact]
        public void AnEmptyOrTakenNameIsRefusedAndNothingIsWritten()
        {
            Phone.StartWithDemo();
            Device.Tap("шаблоны");
            Device.Tap("добавить");
            Device.Tap("добавить");
            Assert.True(Phone.Said(R.Введите_название_шаблона));

            Device.Type("textBox1", "Сутки-трое");
            Device.Tap("добавить");
            Assert.True(Phone.Said(R.Шаблон_с_таким_именем_уже_существует));

            Phone.Page<Сменщик.NewShabloni>();
            // 14 is the template count of the demo data, so neither refused save wrote a template.
            Assert.Equal(14, Phone.File("Shabloni.Xml").Descendants("Shablon").Count());
        }

        [Fact]
        public void LoweringTheShiftCountClearsCellsAboveIt()
        {
            Phone.StartWithDemo();
            Device.Tap("шаблоны");
            Device.Tap("добавить");
            Device.Type("textBox1", "Мой");
            Device.Pick("listPicker5", "2");
            Device.Pick("listPicker3", "3");
            Device.Pick("listPicker4", "3");
            Device.Tap("button3");
            // Dropping listPicker3 from 3 to 1 leaves the cell set to 3 out of range.
            Device.Pick("listPicker3", "1");
            Device.Tap("button6");
            Device.Tap("добавить");

            Phone.Page<Сменщик.Shabloni>();
            // Two cells, both back to 0 once the lowered count cleared the 3.
            Assert.Equal("00", (string)Template("Мой").Element("ShablonMassiv"));
        }
    }
}
