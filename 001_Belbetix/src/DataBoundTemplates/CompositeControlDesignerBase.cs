using System.Web.UI;

namespace DataBoundTemplates
{
    /// <summary>
    /// A template that is both markup (for the designer, which writes it into the page) and a
    /// control tree (a control's default template at run time).
    /// </summary>
    internal abstract class CompositeControlDesignerBase : ITemplate
    {
        private Page ownerPage;

        /// <summary>
        /// The page of the container the template is instantiated in.
        /// </summary>
        protected Page OwnerPage
        {
            get { return ownerPage; }
        }

        public abstract string GetDesignTimeMarkup();

        protected abstract void InstantiateInImplementation(Control container);

        public void InstantiateIn(Control container)
        {
            ownerPage = container.Page;
            InstantiateInImplementation(container);
        }
    }
}
