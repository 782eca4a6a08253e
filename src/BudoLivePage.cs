/// <summary>
/// Queues the steps that open the budo tab panel. When the index is above zero, it also queues two
/// empty steps and then a step that selects the tab at that index.
/// </summary>
public class BudoLivePage : StepsPage
{
    private UITabsComponent budoTabPanel_;
    private int budoTabIndex;

    public BudoLivePage(int index = 0)
    {
        budoTabIndex = index;

        steps.Enqueue (OpenPanel);

        if (budoTabIndex > 0) {
            steps.Enqueue (DoNothing);

            steps.Enqueue (DoNothing);

            steps.Enqueue(OpenTab);
        }
    }

    private void DoNothing()
    {
    }

    private void OpenPanel()
    {
        budoTabPanel_ = UITabsComponent.Create ("Budo/BudoTabPanel");

    }

    private void OpenTab()
    {
		// This relies on OpenPanel having run earlier in the queue, because budoTabPanel_ is only
		// assigned there.
		budoTabPanel_.SelectTabByIndex (budoTabIndex);

    }

}
