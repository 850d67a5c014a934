using System;
using Torravio.Win.Controls;
using Xunit;

namespace Torravio.Tests.Win
{
    /// <summary>The time span editor of a form takes a typed duration as a TimeSpan.</summary>
    [Collection("SupervisorCore")]
    public class AXTimeSpanEditTests
    {
        [Fact]
        public void HoursAndMinutesTypedIntoTheEditorBecomeATimeSpan()
        {
            using (var edit = new AXTimeSpanEdit())
            {
                edit.MaskBox.MaskBoxText = "26:05";

                Assert.Equal(new TimeSpan(1, 2, 5, 0), edit.EditValue);
            }
        }
    }
}
