// The main window imports this namespace but uses nothing from it; declaring it keeps the
// import valid.
namespace DSUtilities.DAR
{
}
