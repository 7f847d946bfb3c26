using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace UpdatePatch.Tests
{
    public class ItemsControlTests
    {
        [Fact]
        public void NextSavesOnlyTheTickedItemsAndNeedsOne()
        {
            PatchEntity patch = TestPatch.Open(TestPatch.PatchXml("2.0.1.5", "", "Client", "WebServer"));
            using (UpdateForm form = new UpdateForm(patch, Utilities.UpdateInfo))
            {
                form.Show();
                // These read private fields by name, so renaming _currentStep or the designer
                // fields breaks this test.
                BaseControl items = TestPatch.Field<BaseControl>(form, "_currentStep");
                CheckBox[] boxes = TestPatch.Field<TableLayoutPanel>(items, "itemsTableLayoutPanel").Controls.Cast<CheckBox>().ToArray();
                Button next = TestPatch.Field<Button>(form, "nextButton");

                TestPatch.Click(boxes[1]);
                next.PerformClick();
                Assert.Equal(new[] { "Client" }, Utilities.UpdateInfo.PatchItems.Keys);
                Assert.IsType<VersionCheckControl>(TestPatch.Field<BaseControl>(form, "_currentStep"));

                TestPatch.Field<Button>(form, "previousButton").PerformClick();
                // Back on the item step, this click leaves no item ticked. At least one item is
                // needed before Next is enabled.
                TestPatch.Click(boxes[0]);
                Assert.False(next.Enabled);
            }
        }
    }
}
