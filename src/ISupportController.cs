/// <summary>
/// Support mail and user reviews (SupportController).
/// </summary>
public interface ISupportController
{
	void ContactSupport(string email);
	void SubmitReview(bool[] optionsChosen, string userCommentaryReview);
}
