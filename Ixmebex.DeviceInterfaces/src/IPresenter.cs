/*
 * The presenter half of the screens' model-view-presenter contract. ConnectView binds a view to
 * the presenter (which attaches itself to that view); DisconnectView releases what the presenter
 * holds for that view.
 */
public interface IPresenter<TPresenter, TView>
{
    void ConnectView(TView view, bool requiresState);

    void DisconnectView(TView viewInstance);
}
