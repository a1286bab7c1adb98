// Stand-in for the ArabicSupport plug-in: Spider.cs imports its namespace and calls nothing in it.
namespace ArabicSupport { }
