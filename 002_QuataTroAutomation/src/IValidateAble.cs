/*
 * One Validate method returning bool; the error context is passed by ref, so the method can
 * replace it.
 */
namespace QuataTro.Automation
{
	public interface IValidateAble
	{
		bool Validate(ref IErrorContext errorContext);
	}
}
