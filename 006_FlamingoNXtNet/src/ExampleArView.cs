/*
 * Render view that hands each raytracer notification to its owning form's RaytraceNotify and
 * returns the form's result.
 */
namespace FlamingoNXtNet
{
    using TallaVel;

    public class ExampleArView : MArView
    {
        private ExampleRenderForm m_Form;

        public ExampleArView(ExampleRenderForm form, MArDoc doc) : base(doc)
        {
            this.m_Form = form;
        }

        public override int Notify(MArRaytraceNotify pNotify)
        {
            if (this.m_Form == null)
            {
                // With no form attached, the notification is dropped and 1 is returned.
                return 1;
            }
            return this.m_Form.RaytraceNotify(pNotify);
        }
    }
}
