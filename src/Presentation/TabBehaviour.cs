namespace DalleMex.Presentation
{
    /// <summary>
    /// One page of a TabsElement. Shown and hidden by its tabs element, and told about the opening
    /// and closing of the screen that holds it.
    /// </summary>
    public abstract class TabBehaviour : Behaviour
    {
        /// <summary>
        /// The screen that holds this tab.
        /// </summary>
        protected Behaviour _parent;

        public virtual void SetParent(Behaviour parent)
        {
            _parent = parent;
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
            IsActive = true;
        }

        public virtual void Hide()
        {
            IsActive = false;
            gameObject.SetActive(false);
        }

        public virtual void OnActivateParent() { }

        public virtual void OnActivateParentCompleted() { }

        public virtual void OnDeactivateParent() { }

        public virtual void OnDeactivateParentCompleted() { }
    }
}
