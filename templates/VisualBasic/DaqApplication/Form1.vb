' Main window of the application; its constructor only sets the title text.
$evalcomment$
Namespace $safeprojectname$
    Partial Public Class Form1
        Inherits System.Windows.Forms.Form

        Public Sub New()
            Text = "Form1"
        End Sub
    End Class
End Namespace
