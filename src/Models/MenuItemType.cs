namespace ElviLor.Web.Models
{
    /// <summary>
    /// Values are explicit, so reordering members keeps each number. Empty is 0 and so the value of
    /// an unset item. Controller targets a controller and action pair, while Route targets route
    /// parameters that include at least an id.
    /// </summary>
    public enum MenuItemType
    {
		// Summary:
		//     The item type is an empty control. Render an empty value in the output.
		Empty = 0,
		//
		// Summary:
		//     The item type is a separator. Renders a separator control used to visually separate
		//     items in a rendered navigation control.
		Separator = 1,
		//
		// Summary:
		//     The item type is a URL. The target of the item should be valid since it is
		//     passed directly to the rendered control.
		URL = 2,
		//
		// Summary:
		//     The item type is a controller action. The target of the item is a controller
		//     name and controller action pair.
		Controller = 3,
		//
		// Summary:
		//     The item type is a command. When this item is chosen, a postback occurs and
		//     the target is raised as an event on the server.
		Command = 4,
		//
		// Summary:
		//     The item type is a heading. The item displays text and usually contains child
		//     items.
		Heading = 5,
		//
		// Summary:
		//     The item type is a client script. The item renders the targeted client script,
		//     which is executed when the item is chosen.
		Script = 6,
		//
		// Summary:
		//     The item type is a MapRoute. The target of the item should be Parameters from
		//     MapRoute (at minimum have id).
		Route = 7
    }
}
