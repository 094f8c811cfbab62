// Stand-in for the 2D Toolkit plug-in (tk2dSprite): the plain sprite component.
public class tk2dSprite : tk2dBaseSprite
{
}
