/*
 * Handler delegate receiving ListBindingEventArgs and returning a bool to the raiser.
 */
namespace PelraNex.Controls{
	public delegate bool ListBindingHander(object sender, ListBindingEventArgs e);
}
