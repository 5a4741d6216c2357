/*
 * Checks how LabelService resolves a label: a label saved for the zone takes precedence, either by
 * inspection type code or by the id of a saved type, and otherwise the app default is used. An
 * unknown code is returned as it stands. Labels are cached, so a newly saved label only appears
 * after ClearCache.
 */
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using Xunit;

namespace BraraNor.Tests.Core
{
    public class LabelServiceTests
    {
        [Fact]
        public void Labels_ComeFromTheZoneForTheInspectionType_ElseTheAppDefault()
        {
            TestApp.Start();
            using (var labels = ServiceLocator.Current.Get<ILabelProvider>())
            {
                labels.Save(new Label { Code = "Btn.Safe", Value = "Good", InspectionTypeCode = "SAFETY" });
                labels.Save(new Label { Code = "Mobile.project", Value = "Job" });
            }

            int typeId;
            using (var types = ServiceLocator.Current.Get<IInspectionTypeProvider>())
            {
                // Save returns the type's new id, which GetLabel then resolves back to the SAFETY
                // code.
                typeId = types.Save(new InspectionType(0, "SAFETY", 1, "Safety"));
            }

            var service = LabelService.Instance;
            Assert.Equal("Good", service.LabelSafe("SAFETY"));
            Assert.Equal("Good", service.GetLabel("Btn.Safe", typeId));
            Assert.Equal("Job", service.LabelProject());
            // No zone label is saved for these two, so the app defaults are expected.
            Assert.Equal("Segment", service.LabelSegment());
            Assert.Equal("Incidents", service.LabelIncident(true));
            // A code with no label and no default is returned unchanged.
            Assert.Equal("No.Such.Code", service.GetLabel("No.Such.Code"));
        }

        [Fact]
        public void Labels_AreCachedUntilClearCache()
        {
            TestApp.Start();
            var service = ServiceLocator.Current.Get<ILabelService>();
            Assert.Equal("Project", service.LabelProject());

            using (var labels = ServiceLocator.Current.Get<ILabelProvider>())
            {
                labels.Save(new Label { Code = "Mobile.project", Value = "Job" });
            }

            // The first call has already cached the default, so the saved label is only picked up
            // after ClearCache.
            Assert.Equal("Project", service.LabelProject());
            service.ClearCache();
            Assert.Equal("Job", service.LabelProject());
        }
    }
}
