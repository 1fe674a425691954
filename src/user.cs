/// <summary>
/// The user typed into the login form of the online world; kept in StaticGameVar.currentUser
/// between scenes.
/// </summary>
public class user
{
    public string name;
    public string id;

    public user()
    {
        name = "";
        id = "0";
    }

    public user(string _name, string _id)
    {
        name = _name;
        id = _id;
    }

    // Level ids are built from level name + user, so the user reads as its name.
    public override string ToString()
    {
        return name;
    }
}
