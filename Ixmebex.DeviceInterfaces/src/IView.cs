/*
 * The view half of the screens' model-view-presenter contract. A presenter hands itself to its
 * view through AttachToPresenter, saying whether the view must take over the presenter's current
 * state; the view lets go of the presenter through DetachFromPresenter when it closes.
 */
public interface IView<TView, TPresenter>
{
    void AttachToPresenter(TPresenter presenter, bool requiresState);

    void DetachFromPresenter();
}
