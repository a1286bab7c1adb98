// Stand-in for the GUIAnimator plug-in: Spider.cs imports its namespace and calls nothing in it.
namespace GUIAnimator { }
