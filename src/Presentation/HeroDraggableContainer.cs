/*
 * A draggable container that, when shown, takes a hero icon from the shared pool, fills it with
 * the content's hero data and makes it draggable, then returns the icon to the pool on hide.
 */
using DalleMex.Game;

namespace DalleMex.Presentation
{
    public class HeroDraggableContainer : DraggableContainer
    {
        private HeroIcon _heroIcon;
        
        public override void Show(object content)
        {
            base.Show(content);
            
            IHeroDataReadOnly heroData = content as IHeroDataReadOnly;
            
            _heroIcon = Context.Pools.Acquire<HeroIcon>(transform);
            _heroIcon.SetHeroData(heroData, Popup.None );
            _heroIcon.Draggable = true;
        }

        public override void Hide()
        {
            base.Hide();

            if (_heroIcon != null)
            {
                Context.Pools.Return(_heroIcon);
                _heroIcon = null;
            }
        }
    }
}
