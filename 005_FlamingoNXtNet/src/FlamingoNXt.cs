namespace FlamingoNXtNet
{
}
