// The menus import this namespace; nothing in it is used.
namespace SelvaVikExtensions { }
