/*
 * Checks a first launch where all three start-up questions are answered cancel. The files are
 * created, the template file holds 14 templates, and the absence schedules of type O appear in a
 * fixed order.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartCreatesTheFiles()
        {
            Phone.FirstStart("cancel", "cancel", "cancel");

            Phone.Page<Сменщик.MainPage>();
            Assert.NotNull(Phone.File("Grafiki.Xml").Root);
            Assert.Equal(14, Phone.File("Shabloni.Xml").Descendants("Shablon").Count());
            var absences = Phone.File("Grafiki.Xml").Descendants("Grafik")
                .Where(g => (string)g.Element("GrafikTip") == "O").Select(g => (string)g.Element("GrafikNazvanie")).ToList();
            Assert.Equal(new[] { "Отгул", "Больничный", "Отпуск" }, absences);
            Assert.NotNull(Phone.File("Smenschiki.Xml").Root);
        }
    }
}
