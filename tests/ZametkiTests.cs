/*
 * Tests the notes page, which stores each note as a Reminder with the phone's
 * ScheduledActionService and lists the notes in ReminderListBox. Helpers open the page from demo
 * data and fill in the date, time, title and text before tapping add.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Scheduler;
using WindowsPhone;
using Xunit;

namespace Tests
{
    public class ZametkiTests
    {
        static Reminder[] Listed() { return ((ListBox)Device.Page.FindName("ReminderListBox")).Items.Cast<Reminder>().ToArray(); }

        static void OpenZametki()
        {
            Phone.StartWithDemo();
            Device.Tap("заметки");
            Phone.Page<Сменщик.Zametki>();
        }

        static void AddNote(DateTime at, string title, string text)
        {
            // Date and time are set on separate pickers, so a note time is split into its date and
            // its time of day.
            Device.Date("datePicker1", at.Date);
            Device.Time("timePicker1", at.TimeOfDay);
            Device.Type("textBox1", title);
            Device.Type("textBox2", text);
            Device.Tap("добавить");
        }

        [Fact]
        public void ANoteIsAddedListedByTimeAndDeletedAfterAQuestion()
        {
            OpenZametki();
            DateTime day = DateTime.Today.AddDays(2);

            AddNote(DateTime.Today.AddDays(-1).AddHours(9), "Врач", "Кабинет 5");
            // A past time is refused with a message, and nothing is scheduled.
            Assert.Equal("[message] Заметка должна быть в будующем", Device.Said.Last());
            Assert.Empty(ScheduledActionService.GetActions<Reminder>());

            AddNote(day.AddHours(9), "Врач", "Кабинет 5");
            AddNote(day.AddHours(8), "", "");
            var listed = Listed();
            // The 8:00 note was added second but is listed first, so the list is ordered by
            // BeginTime.
            Assert.Equal(new[] { day.AddHours(8), day.AddHours(9) }, listed.Select(r => r.BeginTime));
            Assert.Equal(listed[0].Title, listed[0].Content);
            // An empty title and text are both replaced by the begin time in short general format.
            Assert.Equal(day.AddHours(8).ToString("g"), listed[0].Title);
            Assert.Equal(new[] { "Врач", "Кабинет 5" }, new[] { listed[1].Title, listed[1].Content });
            // Expiry comes six hours after the start: 9:00 gives 15:00.
            Assert.Equal(day.AddHours(15), listed[1].ExpirationTime);

            Device.Answer("cancel");
            Device.Tap("удалить");
            Assert.Equal(2, Listed().Length);
            Device.Answer("ok");
            Device.Tap("удалить");
            Assert.Equal("Врач", Assert.Single(Listed()).Title);
            // Deleting removes the reminder from the service as well as from the list.
            Assert.Single(ScheduledActionService.GetActions<Reminder>());
        }

        [Fact]
        public void TheCalendarMarksTheDayOfANote()
        {
            OpenZametki();
            AddNote(DateTime.Today.AddDays(1).AddHours(9), "Врач", "Кабинет 5");

            Device.Back();
            // Showing the note's day draws the calendar again.
            Device.Date("datePicker1", DateTime.Today.AddDays(1));

            var kalendar = (Grid)Phone.Page<Сменщик.MainPage>().FindName("Kalendar");
            // The day with a note shows the DZametki image in the Kalendar grid.
            Assert.Contains(kalendar.Children.OfType<Image>(), i => ((BitmapImage)i.Source).UriSource.OriginalString == "/Images/DZametki.png");
        }
    }
}
