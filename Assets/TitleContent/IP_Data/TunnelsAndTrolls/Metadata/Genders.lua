gender{ Name = "Female", ImagePath = "" }
gender{ Name = "Male", ImagePath = "" }
