// A page reopened when the player comes back to the ship, e.g. after a battle (StoryPage, StarPage).
// An interface: StoryPage declares OpenPage without override, and is called through this type.
public interface BaseCustomPage
{
	void OpenPage();
}
